/*
 * Edits and converts the proxy settings stored in preferences. ProxySetup copies them into a
 * dialog and writes the edited values back only when the user confirms. TangoProxyToRebexProxy
 * builds the FTP client's proxy object from the same settings; SetupFTP reads it whenever a client
 * is created.
 */
namespace Selnodor.TangoDropBox{
	using System.Windows.Forms;
	using Rebex.Net;

	public class TangoProxyManager{
		TangoDropBoxPreferences Preferences;

		public TangoProxyManager(TangoDropBoxPreferences preferences)
		{
			this.Preferences = preferences;
		}

		public void ProxySetup()
		{
			TangoProxyDialog proxyDialog	= new TangoProxyDialog();
			
			proxyDialog.Address				= this.Preferences.Proxy.Address;
			proxyDialog.UserName			= this.Preferences.Proxy.UserName;
			proxyDialog.SavePassword		= this.Preferences.Proxy.SavePassword;
			proxyDialog.ProxyEnabled		= this.Preferences.Proxy.Enabled;
			proxyDialog.Port				= this.Preferences.Proxy.Port;
			proxyDialog.ProxyType			= this.Preferences.Proxy.ProxyType;
			
			// The stored password is shown only when it was saved.
			if(this.Preferences.Proxy.SavePassword)
				proxyDialog.Password		= this.Preferences.Proxy.Password;

			if(proxyDialog.ShowDialog() == DialogResult.OK)
			{
				// save the data entered in the proxy dialog to the Preferences
				this.Preferences.Proxy.Address		= proxyDialog.Address;
				this.Preferences.Proxy.UserName		= proxyDialog.UserName;
				this.Preferences.Proxy.SavePassword	= proxyDialog.SavePassword;
				this.Preferences.Proxy.Enabled		= proxyDialog.ProxyEnabled;
				// With SavePassword off, the entered password is not written, so the previously
				// stored one stays.
				if(this.Preferences.Proxy.SavePassword)
					this.Preferences.Proxy.Password = proxyDialog.Password;
				this.Preferences.Proxy.Port			= proxyDialog.Port;
				this.Preferences.Proxy.ProxyType	= proxyDialog.ProxyType;
			}
		}

		/// <summary>
		/// Maps a stored type name to the client's enum; unknown names, including 'None', map to
		/// None.
		/// </summary>
		public Rebex.Net.FtpProxyType ProxyType(string type)
		{
			switch(type)
			{
				case "Socks4":
					return Rebex.Net.FtpProxyType.Socks4;
				case "Socks4a":
					return Rebex.Net.FtpProxyType.Socks4a;
				case "Socks5":
					return Rebex.Net.FtpProxyType.Socks5;
				case "HttpConnect":
					return Rebex.Net.FtpProxyType.HttpConnect;
				case "FtpSite":
					return Rebex.Net.FtpProxyType.FtpSite;
				case "FtpUser":
					return Rebex.Net.FtpProxyType.FtpUser;
				case "FtpOpen":
					return Rebex.Net.FtpProxyType.FtpOpen;
				default:
					return Rebex.Net.FtpProxyType.None;
			}
		}
		
		public Rebex.Net.FtpProxy TangoProxyToRebexProxy()
		{
			Rebex.Net.FtpProxy rebexProxy = new Rebex.Net.FtpProxy();
			rebexProxy.Host		= this.Preferences.Proxy.Address;
			rebexProxy.UserName	= this.Preferences.Proxy.UserName;
			rebexProxy.Password	= this.Preferences.Proxy.Password;
			rebexProxy.Port		= this.Preferences.Proxy.Port;

			// Host, credentials and port are copied even when the proxy is disabled; only the type
			// is forced to None.
			if(this.Preferences.Proxy.Enabled)
				rebexProxy.ProxyType	= this.ProxyType(this.Preferences.Proxy.ProxyType);
			else
				rebexProxy.ProxyType	= this.ProxyType("None");

			return rebexProxy;
		}
	}
}
