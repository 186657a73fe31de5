/*
 * Drops files on a box whose one account points at the local FTP server, then checks what arrives
 * under TANGO_FTP_ROOT and which dialogs open. The cases are a file with a folder tree, a resumed
 * upload, a missing remote folder, a locked local file, ASCII and binary transfer by extension,
 * and a password asked for at upload. Each test makes its own remote and local folders named with
 * a new Guid, so tests do not share files. ProgramHelpers.Drop waits until the box leaves its
 * progress state, so the checks after it see the finished session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Selnodor.TangoDropBox.Tests
{
	public class UploadTests
	{
		static string ServerRoot
		{
			get { return ProgramHelpers.ServerRoot; }
		}

		/// <summary>A started program whose one box has an account on the local FTP server.</summary>
		static TangoDropBox BoxOnServer(out TangoNotifyForm main, string folder)
		{
			main = ProgramHelpers.StartProgram();
			main.AccountManager.AddAccount(ProgramHelpers.ServerAccount("Local", false, folder));
			TangoDropBox box = (TangoDropBox)ProgramHelpers.Field<ArrayList>(main, "_boxes")[0];
			box.SetAccount("Local");
			return box;
		}

		/// <summary>
		/// Joins each dialog's title, plus the message of each generic error dialog, into one
		/// string used as the failure message when no dialog was expected.
		/// </summary>
		static string Texts(List<Form> shown)
		{
			string texts = "";
			foreach(Form form in shown)
				texts += form.Text + ": " + (form is TangoGenericErrorDialog ? ((TangoGenericErrorDialog)form).LabelText : "") + "; ";
			return texts;
		}

		static string LocalFolder()
		{
			string path = Path.Combine(Path.GetTempPath(), "tango-upload-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// Seeded random bytes: the same count and seed give the same bytes again, so an expected
		/// content can be rebuilt instead of kept.
		/// </summary>
		static byte[] Bytes(int count, int seed)
		{
			byte[] data = new byte[count];
			new Random(seed).NextBytes(data);
			return data;
		}

		[Fact]
		public void DroppedFileAndFolderTreeArriveInTheAccountFolder()
		{
			string remote = "files-" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.Combine(ServerRoot, remote));
			TangoNotifyForm main;
			TangoDropBox box = BoxOnServer(out main, "/" + remote);
			string local = LocalFolder();
			// Sizes run from 10 to 300000 bytes and the tree goes three folders deep, so folder
			// creation and files of several sizes are both exercised.
			File.WriteAllBytes(Path.Combine(local, "photo.jpg"), Bytes(300000, 1));
			string tree = Path.Combine(local, "tree");
			Directory.CreateDirectory(Path.Combine(tree, "sub", "deeper"));
			File.WriteAllBytes(Path.Combine(tree, "a.bin"), Bytes(70000, 2));
			File.WriteAllBytes(Path.Combine(tree, "sub", "b.bin"), Bytes(10, 3));
			File.WriteAllBytes(Path.Combine(tree, "sub", "deeper", "c.bin"), Bytes(5000, 4));

			// A file and a folder are dropped together; the folder arrives as tree, with its
			// sub-folders, under the account folder.
			List<Form> shown = ProgramHelpers.Drop(box, delegate { return DialogResult.OK; }, Path.Combine(local, "photo.jpg"), tree);

			Assert.True(shown.Count == 0, Texts(shown));
			string root = Path.Combine(ServerRoot, remote);
			Assert.Equal(File.ReadAllBytes(Path.Combine(local, "photo.jpg")), File.ReadAllBytes(Path.Combine(root, "photo.jpg")));
			Assert.Equal(Bytes(70000, 2), File.ReadAllBytes(Path.Combine(root, "tree", "a.bin")));
			Assert.Equal(Bytes(10, 3), File.ReadAllBytes(Path.Combine(root, "tree", "sub", "b.bin")));
			Assert.Equal(Bytes(5000, 4), File.ReadAllBytes(Path.Combine(root, "tree", "sub", "deeper", "c.bin")));
			// After the session, the progress counters are back to zero.
			Assert.Equal(0, box.Total);
			Assert.Equal(0, box.Current);
			Assert.Equal(0, box.Percent);
			main.Close();
		}
	
		[Fact]
		public void ResumeAppendsOnlyTheMissingPart()
		{
			string remote = "resume-" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.Combine(ServerRoot, remote));
			// The part already on the server differs from the local start, so an overwrite would show.
			File.WriteAllBytes(Path.Combine(ServerRoot, remote, "big.bin"), new byte[100000]);
			TangoNotifyForm main;
			TangoDropBox box = BoxOnServer(out main, "/" + remote);
			string local = Path.Combine(LocalFolder(), "big.bin");
			// 250000 local bytes against 100000 zero bytes on the server, so a resume sends only
			// the last 150000.
			File.WriteAllBytes(local, Bytes(250000, 5));

			// Every dialog is answered Yes, and the only one that opens is the resume dialog.
			List<Form> shown = ProgramHelpers.Drop(box, delegate(Form dialog) { return DialogResult.Yes; }, local);

			Assert.IsType<TangoDropBoxResumeDialog>(Assert.Single(shown));
			byte[] arrived = File.ReadAllBytes(Path.Combine(ServerRoot, remote, "big.bin"));
			Assert.Equal(250000, arrived.Length);
			// The first 100000 bytes stay zero and bytes 100000 to 249999 match the local file,
			// which shows an append rather than a rewrite.
			Assert.Equal(new byte[100000], new ArraySegment<byte>(arrived, 0, 100000));
			Assert.Equal(new ArraySegment<byte>(Bytes(250000, 5), 100000, 150000), new ArraySegment<byte>(arrived, 100000, 150000));
			main.Close();
		}

		[Fact]
		public void UnknownFolderShowsTheFolderErrorAndUploadsNothing()
		{
			TangoNotifyForm main;
			// The account's folder is never created on the server.
			TangoDropBox box = BoxOnServer(out main, "/missing-" + Guid.NewGuid().ToString("N"));
			string local = Path.Combine(LocalFolder(), "lost-" + Guid.NewGuid().ToString("N") + ".bin");
			File.WriteAllBytes(local, Bytes(100, 6));

			List<Form> shown = ProgramHelpers.Drop(box, delegate { return DialogResult.OK; }, local);

			Assert.Equal("Folder Error!", Assert.Single(shown).Text);
			// A search through the whole server root finds no file of that name.
			Assert.Empty(Directory.GetFiles(ServerRoot, Path.GetFileName(local), SearchOption.AllDirectories));
			main.Close();
		}

		[Fact]
		public void AFileThatCannotBeReadIsShownAndTheNextStillGoesUp()
		{
			string remote = "held-" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.Combine(ServerRoot, remote));
			TangoNotifyForm main;
			TangoDropBox box = BoxOnServer(out main, "/" + remote);
			string folder = LocalFolder();
			File.WriteAllText(Path.Combine(folder, "held.txt"), "held");
			File.WriteAllText(Path.Combine(folder, "free.txt"), "free");

			List<Form> shown;
			// Another program holds the first file open for itself.
			using(new FileStream(Path.Combine(folder, "held.txt"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				shown = ProgramHelpers.Drop(box, delegate { return DialogResult.OK; }, Path.Combine(folder, "held.txt"), Path.Combine(folder, "free.txt"));

			// The held file gives one Upload Error! and is skipped, while the session goes on with
			// free.txt.
			Assert.Equal("Upload Error!", Assert.Single(shown).Text);
			Assert.False(File.Exists(Path.Combine(ServerRoot, remote, "held.txt")));
			Assert.Equal("free", File.ReadAllText(Path.Combine(ServerRoot, remote, "free.txt")));
			main.Close();
		}

		[Fact]
		public void AutoTypeSendsListedExtensionsAsAsciiAndOthersAsBinary()
		{
			string remote = "types-" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.Combine(ServerRoot, remote));
			TangoNotifyForm main;
			TangoDropBox box = BoxOnServer(out main, "/" + remote);
			// A new account's transfer type is Auto, which chooses ASCII or binary by extension.
			Assert.Equal("Auto", box.Account.TransferType);
			string folder = LocalFolder();
			// The same CRLF bytes go under two extensions: .txt is sent as ASCII, .dat is not.
			byte[] lines = System.Text.Encoding.ASCII.GetBytes("one\r\ntwo\r\n");
			File.WriteAllBytes(Path.Combine(folder, "notes.txt"), lines);
			File.WriteAllBytes(Path.Combine(folder, "notes.dat"), lines);

			ProgramHelpers.Drop(box, delegate { return DialogResult.OK; }, Path.Combine(folder, "notes.txt"), Path.Combine(folder, "notes.dat"));

			// The server stores an ASCII upload with its own line ends.
			Assert.Equal("one\ntwo\n", File.ReadAllText(Path.Combine(ServerRoot, remote, "notes.txt")));
			// The .dat file arrives byte for byte, with its carriage returns kept.
			Assert.Equal(lines, File.ReadAllBytes(Path.Combine(ServerRoot, remote, "notes.dat")));
			main.Close();
		}
	
		[Fact]
		public void AnAccountWithoutItsPasswordAsksForItAndCancelEndsTheSession()
		{
			string remote = "asked-" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.Combine(ServerRoot, remote));
			TangoNotifyForm main;
			TangoDropBox box = BoxOnServer(out main, "/" + remote);
			// With the password neither saved nor set, the upload has to ask for it.
			box.Account.SavePassword = false;
			box.Account.Password = "";
			string folder = LocalFolder();
			File.WriteAllText(Path.Combine(folder, "cancelled.txt"), "not sent");
			File.WriteAllText(Path.Combine(folder, "typed.txt"), "sent");

			// Cancel at the prompt ends the session before anything is sent.
			List<Form> shown = ProgramHelpers.Drop(box, delegate { return DialogResult.Cancel; }, Path.Combine(folder, "cancelled.txt"));
			Assert.IsType<TangoPasswordEnterDialog>(Assert.Single(shown));
			Assert.Empty(Directory.GetFiles(Path.Combine(ServerRoot, remote)));

			shown = ProgramHelpers.Drop(box, delegate(Form dialog)
			{
				// The answer types the server user's password into the prompt, as a user would,
				// before pressing OK.
				ProgramHelpers.Field<TextBox>(dialog, "passwordTextBox").Text = "dropbox";
				return DialogResult.OK;
			}, Path.Combine(folder, "typed.txt"));
			// The prompt appears again after the earlier cancel, and the typed password lets
			// typed.txt arrive.
			Assert.IsType<TangoPasswordEnterDialog>(Assert.Single(shown));
			Assert.Equal("sent", File.ReadAllText(Path.Combine(ServerRoot, remote, "typed.txt")));
			main.Close();
		}
	}
}
