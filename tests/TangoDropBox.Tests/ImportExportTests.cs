/*
 * Checks the export of accounts to a .dropbox file and their import, either by dropping the file
 * on a box or by calling ImportAccounts, against the local FTP server. The first test exports two
 * accounts from one program, then imports them into a new program that already uses one of the
 * nicknames. It checks the renaming, the lock state, the hidden address of the locked account, an
 * upload through it and a broken file. The second test traces numbering past ten. Save dialogs are
 * answered by typing into the dialog's own controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Selnodor.TangoDropBox.Tests
{
	public class ImportExportTests
	{
		/// <summary>
		/// Depth first, each control before its children, so controls nested in panels of the save
		/// dialog are reached too.
		/// </summary>
		static IEnumerable<Control> AllControls(Control parent)
		{
			foreach(Control child in parent.Controls)
			{
				yield return child;
				foreach(Control inner in AllControls(child))
					yield return inner;
			}
		}

		/// <summary>Types the file name into the save dialog and presses its Save button.</summary>
		static DialogResult SaveAs(Form dialog, string path)
		{
			foreach(Control control in AllControls(dialog))
				// The file name box is the one that takes typing; the file type box is a list.
				if(control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
					control.Text = path;
			// The & mnemonic is removed before matching, so "&Save" also counts as Save.
			foreach(Control control in AllControls(dialog))
				if(control is Button && control.Text.Replace("&", "") == "Save")
					((Button)control).PerformClick();
			return DialogResult.OK;
		}

		[Fact]
		public void ExportedAccountsImportRenamedAndLockedAndStillUpload()
		{
			string remote = "import-" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.Combine(ProgramHelpers.ServerRoot, remote));
			string file = Path.Combine(Path.GetTempPath(), remote + ".dropbox");

			// Export is a Pro job: the edition is set here, no key makes it.
			TangoNotifyForm main = ProgramHelpers.StartProgram();
			Registrar.IsPro = true;
			main.AccountManager.AddAccount(ProgramHelpers.ServerAccount("Home", false, "/" + remote));
			main.AccountManager.AddAccount(ProgramHelpers.ServerAccount("Work", true, "/" + remote));
			main.ManageAccounts();
			TangoAccountDialog dialog = ProgramHelpers.Field<TangoAccountDialog>(main, "accountDialog");
			dialog.LoadAccounts();
			// Clicking the export header shows the export view that the lock box and button belong
			// to.
			ProgramHelpers.Call(ProgramHelpers.Field<ViewHeader>(dialog, "exportHeader"), "OnClick", EventArgs.Empty);
			ProgramHelpers.Field<CheckBox>(dialog.ExportView, "lockedCheckBox").Checked = false;
			TangoAccountsView list = ProgramHelpers.Field<TangoAccountsView>(dialog, "accountsView");
			// Clicking every cell picks all accounts for export.
			foreach(Control cell in ProgramHelpers.Field<TangoAccountsInnerView>(list, "view").Controls)
				ProgramHelpers.Call(cell, "OnClick", EventArgs.Empty);
			Control exportButton = ProgramHelpers.Field<Control>(dialog.ExportView, "exportButton");
			ProgramHelpers.AnswerDialogs(delegate
			{
				// A left-button mouse up at 5,5 on the export button starts the export; the save
				// dialog that follows is answered with the file path.
				ProgramHelpers.Call(exportButton, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			}, delegate(Form save) { return SaveAs(save, file); });
			main.Close();
			Assert.DoesNotContain("tango", File.ReadAllText(file));

			main = ProgramHelpers.StartProgram();
			// Home is already in use in the new program, so the imported Home must take another
			// name.
			main.AccountManager.AddAccount(ProgramHelpers.ServerAccount("Home", false, "/elsewhere"));
			TangoDropBox box = (TangoDropBox)ProgramHelpers.Field<ArrayList>(main, "_boxes")[0];
			// A .dropbox file dropped on a box is imported, and the import shows a single dialog.
			List<Form> shown = ProgramHelpers.Drop(box, delegate { return DialogResult.OK; }, file);

			Assert.Equal("Import Successful!", Assert.Single(shown).Text);
			Assert.False(main.AccountManager.GetAccount("Home 2").Locked);
			TangoDropBoxAccount work = main.AccountManager.GetAccount("Work");
			// The lock box was unchecked on export, yet Work, made with true as the second
			// argument of ServerAccount, comes in locked while Home 2 does not.
			Assert.True(work.Locked);
			// The box had no account and takes the first imported one.
			Assert.Equal("Home 2", box.Nickname);

			main.ManageAccounts();
			SettingsView settings = ProgramHelpers.Field<TangoAccountDialog>(main, "accountDialog").SettingsView;
			settings.EditAccount("Work");
			TextBox address = ProgramHelpers.Field<TextBox>(settings, "address");
			// The locked account's address can't be edited, and it is masked with 'l'.
			Assert.False(address.Enabled);
			Assert.Equal('l', address.PasswordChar);

			box.SetAccount("Work");
			string local = Path.Combine(Path.GetTempPath(), remote + ".txt");
			File.WriteAllText(local, "sent through a locked account");
			// A plain file dropped on a box bound to the locked account is still uploaded into the
			// account's folder on the server.
			ProgramHelpers.Drop(box, delegate { return DialogResult.OK; }, local);
			Assert.Equal("sent through a locked account", File.ReadAllText(Path.Combine(ProgramHelpers.ServerRoot, remote, remote + ".txt")));

			string broken = Path.Combine(Path.GetTempPath(), remote + "-broken.dropbox");
			// Truncated XML fails to import, and the three accounts (Home, Home 2, Work) stay as
			// they were.
			File.WriteAllText(broken, "<TangoDropBoxAccounts><Accounts>");
			shown = ProgramHelpers.Drop(box, delegate { return DialogResult.OK; }, broken);
			Assert.Equal("Import Failed!", Assert.Single(shown).Text);
			Assert.Equal(3, main.AccountManager.Accounts.Count);

			// Imported once more, each name in use takes the next free number.
			string first;
			// Home and Home 2 are taken, so the first imported account becomes Home 3; Work is
			// taken, so it becomes Work 2.
			Assert.True(main.ImportAccounts(file, out first));
			Assert.Equal("Home 3", first);
			Assert.NotNull(main.AccountManager.GetAccount("Work 2"));
			main.Close();
		}

		[Fact]
		public void AClashingNameImportedPastTenTakesTheNextNumber()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dropbox");
			TangoNotifyForm main = ProgramHelpers.StartProgram();
			TangoDropBoxAccounts exported = new TangoDropBoxAccounts();
			exported.Accounts.Add(ProgramHelpers.ServerAccount("Home", false, "/"));
			// The file is written from a list alone, before any clashing account exists in the
			// manager.
			main.AccountManager.Export(exported, file);
			main.AccountManager.AddAccount(ProgramHelpers.ServerAccount("Home", false, "/"));
			// Home and Home 2 through Home 10 are all taken, so the imported Home takes 11.
			for(int i = 2; i <= 10; i++)
				main.AccountManager.AddAccount(ProgramHelpers.ServerAccount("Home " + i, false, "/"));

			string first;
			Assert.True(main.ImportAccounts(file, out first));
			Assert.Equal("Home 11", first);
			main.Close();
		}
	}
}
