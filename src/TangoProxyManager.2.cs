/*
 * Connects the stored proxy preferences to the proxy dialog and to Rebex FTP proxy objects.
 * ProxySetup copies Preferences.Proxy into the dialog, shows it modally, and writes the values
 * back only on OK. TangoProxyToRebexProxy builds an FtpProxy from the same preferences, using
 * ProxyType to turn the stored type name into an FtpProxyType. Both methods work on the
 * preferences passed at construction, so later conversions use what ProxySetup saved.
 */
namespace Selnodor.TangoDropBox
{
    using System.Windows.Forms;
    using Rebex.Net;


    public class TangoProxyManager
    {
        private TangoDropBoxPreferences Preferences;

        public TangoProxyManager(TangoDropBoxPreferences preferences)
        {
            Preferences = preferences;
        }
        
        public void ProxySetup()
        {
            TangoProxyDialog td = new TangoProxyDialog();
            
            td.Address = Preferences.Proxy.Address;
            td.UserName = Preferences.Proxy.UserName;
            td.SavePassword = Preferences.Proxy.SavePassword;
            td.ProxyEnabled = Preferences.Proxy.Enabled;
            td.Port = Preferences.Proxy.Port;
            td.ProxyType = Preferences.Proxy.ProxyType;
            // The stored password is shown only when saving is on; otherwise the field stays
            // empty.
            if (Preferences.Proxy.SavePassword)
                td.Password = Preferences.Proxy.Password;

            if (td.ShowDialog() == DialogResult.OK)
            {
                Preferences.Proxy.Address = td.Address;
                Preferences.Proxy.UserName = td.UserName;
                Preferences.Proxy.SavePassword = td.SavePassword;
                Preferences.Proxy.Enabled = td.ProxyEnabled;
                // With saving off, the stored password is left unchanged, not cleared.
                if (Preferences.Proxy.SavePassword)
                    Preferences.Proxy.Password = td.Password;
                Preferences.Proxy.Port = td.Port;
                Preferences.Proxy.ProxyType = td.ProxyType;
            }
        }
        
        /// <summary>
        /// Matches the dialog's item names exactly and case-sensitively. Any other string,
        /// including "None", null, empty or "socks5", falls to the default and gives
        /// FtpProxyType.None.
        /// </summary>
        public Rebex.Net.FtpProxyType ProxyType(string type)
        {
            Rebex.Net.FtpProxyType proxyType;
            
            switch (type)
            {
                case "Socks4": 
                    proxyType = FtpProxyType.Socks4;
                    break;
                case "Socks4a": 
                    proxyType = FtpProxyType.Socks4a;
                    break;
                case "Socks5": 
                    proxyType = FtpProxyType.Socks5;
                    break;
                case "HttpConnect": 
                    proxyType = FtpProxyType.HttpConnect;
                    break;
                case "FtpSite": 
                    proxyType = FtpProxyType.FtpSite;
                    break;
                case "FtpUser": 
                    proxyType = FtpProxyType.FtpUser;
                    break;
                case "FtpOpen": 
                    proxyType = FtpProxyType.FtpOpen;
                    break;
                default: 
                    proxyType = FtpProxyType.None;
                    break;
            }
            return proxyType;
        }

        /// <summary>
        /// Host, credentials and port are copied even when the proxy is disabled; only the type is
        /// forced to None in that case.
        /// </summary>
        public Rebex.Net.FtpProxy TangoProxyToRebexProxy()
        {
            Rebex.Net.FtpProxy proxy = new Rebex.Net.FtpProxy();
            proxy.Host = Preferences.Proxy.Address;
            proxy.UserName = Preferences.Proxy.UserName;
            proxy.Password = Preferences.Proxy.Password;
            proxy.Port = Preferences.Proxy.Port;
            if (Preferences.Proxy.Enabled)
                proxy.ProxyType = this.ProxyType(Preferences.Proxy.ProxyType);
            else
                proxy.ProxyType = this.ProxyType("None");
            return proxy;
        }
      
    }

}
