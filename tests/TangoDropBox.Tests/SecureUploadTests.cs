/*
 * Uploads to the local server's TLS ports, explicit on the FTP port plus one and implicit on plus
 * two, and follows the certificate dialog. When the certificate is refused, the connection fails
 * and nothing arrives; when it is accepted, the file arrives and the implicit upload asks nothing.
 * Marking the account secure also locks the box and shows its lock picture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Selnodor.TangoDropBox.Tests
{
	public class SecureUploadTests
	{
		/// <summary>
		/// Every certificate dialog gets certificateAnswer and every other dialog gets OK, so the
		/// error dialog that follows a refusal is closed too.
		/// </summary>
		static List<Form> Drop(TangoDropBox box, DialogResult certificateAnswer, string path)
		{
			return ProgramHelpers.Drop(box, delegate(Form dialog) { return dialog is CertificateVerifierDialog ? certificateAnswer : DialogResult.OK; }, path);
		}

		static string NewFile(string remote, string name)
		{
			// The remote folder name prefixes the file name, which keeps the files of different
			// runs apart in the shared temp folder.
			string path = Path.Combine(Path.GetTempPath(), remote + "-" + name);
			File.WriteAllText(path, "secure " + name);
			return path;
		}

		[Fact]
		public void SecureAccountUploadsOverExplicitAndImplicitTlsOnceTheCertificateIsAccepted()
		{
			string remote = "secure-" + Guid.NewGuid().ToString("N");
			string folder = Path.Combine(ProgramHelpers.ServerRoot, remote);
			Directory.CreateDirectory(folder);
			int plainPort = Convert.ToInt32(ProgramHelpers.ServerPort);
			// Secure transfers are a Pro job: the edition is set here, no key makes it.
			TangoNotifyForm main = ProgramHelpers.StartProgram();
			Registrar.IsPro = true;
			TangoDropBoxAccount account = ProgramHelpers.ServerAccount("Safe", false, "/" + remote);
			account.Port = (plainPort + 1).ToString();
			account.Security = "Explicit";
			account.Protocol = "Both";
			account.Cipher = "All Ciphers";
			main.AccountManager.AddAccount(account);
			TangoDropBox box = (TangoDropBox)ProgramHelpers.Field<ArrayList>(main, "_boxes")[0];
			box.SetAccount("Safe");
			Assert.False(box.Locked);
			// The box follows the account's Secure flag at once: setting the flag locks the box
			// with no other call.
			account.Secure = true;
			Assert.True(box.Locked);
			Assert.True(ProgramHelpers.Field<Form>(box, "_lockForm").Visible);

			// A refusal gives two dialogs, the certificate and then Connect Error!, and the server
			// folder stays empty.
			List<Form> shown = Drop(box, DialogResult.Cancel, NewFile(remote, "refused.txt"));
			CertificateVerifierDialog certificate = Assert.IsType<CertificateVerifierDialog>(shown[0]);
			// The server's certificate fails two checks, its issuer and its name, and both appear
			// in the problem text.
			Assert.Contains("untrusted authority", certificate.Problem);
			Assert.Contains("does not match", certificate.Problem);
			Assert.Contains("CN=localhost", certificate.Subject);
			Assert.Equal("Connect Error!", shown[1].Text);
			Assert.Empty(Directory.GetFiles(folder));

			shown = Drop(box, DialogResult.OK, NewFile(remote, "explicit.txt"));
			Assert.IsType<CertificateVerifierDialog>(Assert.Single(shown));
			Assert.Equal("secure explicit.txt", File.ReadAllText(Path.Combine(folder, remote + "-explicit.txt")));

			// Accepted once, the certificate is not asked about again in this run.
			account.Security = "Implicit";
			account.Port = (plainPort + 2).ToString();
			shown = Drop(box, DialogResult.Cancel, NewFile(remote, "implicit.txt"));
			Assert.Empty(shown);
			Assert.Equal("secure implicit.txt", File.ReadAllText(Path.Combine(folder, remote + "-implicit.txt")));

			account.Secure = false;
			Assert.False(ProgramHelpers.Field<Form>(box, "_lockForm").Visible);
			main.Close();
		}
	}
}
