/*
 * Checks the proxy setup dialog from start to finish. A first OK with an empty address is refused
 * and a full entry is kept. An upload then reaches the local FTP server through the proxy on
 * TANGO_PROXY_PORT. On close, the preferences file holds the proxy settings without the password,
 * which a new preferences manager still reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Selnodor.TangoDropBox.Tests
{
	public class ProxyTests
	{
		[Fact]
		public void ProxyDialogValuesAreKeptAndUploadsGoThroughTheProxy()
		{
			string remote = "proxied-" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.Combine(ProgramHelpers.ServerRoot, remote));
			TangoNotifyForm main = ProgramHelpers.StartProgram();
			string proxyPort = Environment.GetEnvironmentVariable("TANGO_PROXY_PORT");

			List<string> errors = new List<string>();
			// ProxySetup shows the proxy dialog modally; this answer fills it and clicks its OK
			// twice, and the same callback answers the error dialog that the first click raises.
			ProgramHelpers.AnswerDialogs(delegate { main.ProxyManager.ProxySetup(); }, delegate(Form dialog)
			{
				if(dialog is TangoServerErrorDialog)
				{
					errors.Add(((TangoServerErrorDialog)dialog).LabelText);
					return DialogResult.OK;
				}
				TangoProxyDialog proxy = (TangoProxyDialog)dialog;
				proxy.ProxyEnabled = true;
				proxy.Address = "";
				proxy.Port = Convert.ToInt32(proxyPort);
				// With no address, this OK is refused with an error dialog and the proxy dialog
				// stays open for the second try.
				ProgramHelpers.Field<Button>(proxy, "OK").PerformClick();
				proxy.Address = "127.0.0.1";
				proxy.ProxyType = "HttpConnect";
				proxy.UserName = "someone";
				proxy.Password = "proxy-secret";
				proxy.SavePassword = true;
				ProgramHelpers.Field<Button>(proxy, "OK").PerformClick();
				// The result set by the second OK is returned, and the helper closes the dialog
				// with it.
				return proxy.DialogResult;
			});
			Assert.Equal(new string[] { "You must enter a Server Address." }, errors);

			main.AccountManager.AddAccount(ProgramHelpers.ServerAccount("Behind", false, "/" + remote));
			TangoDropBox box = (TangoDropBox)ProgramHelpers.Field<ArrayList>(main, "_boxes")[0];
			box.SetAccount("Behind");
			string local = Path.Combine(Path.GetTempPath(), remote + ".txt");
			File.WriteAllText(local, "through the proxy");
			List<Form> shown = ProgramHelpers.Drop(box, delegate { return DialogResult.OK; }, local);

			Assert.Empty(shown);
			Assert.Equal("through the proxy", File.ReadAllText(Path.Combine(ProgramHelpers.ServerRoot, remote, remote + ".txt")));
			// The proxy's log holds a CONNECT to the FTP server's address and port, so the upload
			// went through the proxy.
			Assert.Contains("CONNECT 127.0.0.1:" + ProgramHelpers.ServerPort, File.ReadAllText(Environment.GetEnvironmentVariable("TANGO_PROXY_LOG")));

			main.Close();
			string preferences = File.ReadAllText(ProgramHelpers.DataFile("Preferences.xml"));
			Assert.Contains("<Address>127.0.0.1</Address>", preferences);
			Assert.Contains("<Port>" + proxyPort + "</Port>", preferences);
			Assert.Contains("<ProxyType>HttpConnect</ProxyType>", preferences);
			Assert.Contains("<Enabled>true</Enabled>", preferences);
			// The password is absent from the plain XML, yet a fresh manager reads it back.
			Assert.DoesNotContain("proxy-secret", preferences);
			Assert.Equal("proxy-secret", new TangoDropBoxPreferencesManager().Preferences.Proxy.Password);
		}
	}
}
