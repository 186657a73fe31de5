/*
 * Drives the account dialog of a started program through its Settings view and its list of account
 * cells, much as a user would. It then checks what the account manager holds, which cell is
 * selected, which boxes remain and what Accounts.xml contains. Each test starts its own program,
 * opens the dialog with ManageAccounts, fills the view's fields, presses private buttons or cells
 * found by field name, answers every dialog shown with OK and closes the main form at the end. The
 * forms shown during an action are returned, so an empty list means the action passed without a
 * message.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Selnodor.TangoDropBox.Tests
{
	public class AccountManagerTests
	{
		/// <summary>
		/// Opens the account dialog, then returns the Settings view of the dialog the main form
		/// keeps in its accountDialog field.
		/// </summary>
		static SettingsView OpenSettings(TangoNotifyForm main)
		{
			main.ManageAccounts();
			return ProgramHelpers.Field<TangoAccountDialog>(main, "accountDialog").SettingsView;
		}

		/// <summary>
		/// Sets every field that Add and Save read; the port goes in as text, so a test can give
		/// "0" to reach the port check.
		/// </summary>
		static void Fill(SettingsView settings, string nickname, string port)
		{
			settings.NickName = nickname;
			settings.Address = "127.0.0.1";
			settings.UserName = "tango";
			settings.Password = "dropbox";
			settings.Port = port;
			settings.Folder = "/";
		}

		/// <summary>
		/// Presses the named private button and answers any dialog it brings up with OK, returning
		/// the dialogs that were shown.
		/// </summary>
		static List<Form> Click(object owner, string button)
		{
			return ProgramHelpers.AnswerDialogs(delegate { ProgramHelpers.Field<Button>(owner, button).PerformClick(); }, delegate { return DialogResult.OK; });
		}

		/// <summary>
		/// Walks the cells of the list's inner view; gives null when no cell has that nickname,
		/// which the delete test relies on.
		/// </summary>
		static TangoAccountsViewCell Cell(TangoNotifyForm main, string nickname)
		{
			TangoAccountDialog dialog = ProgramHelpers.Field<TangoAccountDialog>(main, "accountDialog");
			TangoAccountsView list = ProgramHelpers.Field<TangoAccountsView>(dialog, "accountsView");
			foreach(TangoAccountsViewCell cell in ProgramHelpers.Field<TangoAccountsInnerView>(list, "view").Controls)
				if(cell.Nickname == nickname)
					return cell;
			return null;
		}

		/// <summary>A started program with the account Home, added in the Settings view, in its box.</summary>
		static TangoDropBox HomeInItsBox(out TangoNotifyForm main, out SettingsView settings)
		{
			main = ProgramHelpers.StartProgram();
			settings = OpenSettings(main);
			Fill(settings, "Home", "21");
			Click(settings, "addButton");
			// The first entry of _boxes is the program's first box; binding it to Home lets the
			// rename and delete tests see the box follow its account.
			TangoDropBox box = (TangoDropBox)ProgramHelpers.Field<ArrayList>(main, "_boxes")[0];
			box.SetAccount("Home");
			return box;
		}

		[Fact]
		public void AddedAccountIsListedSelectedAndSaved()
		{
			TangoNotifyForm main = ProgramHelpers.StartProgram();
			SettingsView settings = OpenSettings(main);
			Fill(settings, "Home", "2121");

			// No dialog was shown, so the add passed every check.
			Assert.Empty(Click(settings, "addButton"));

			Assert.True(main.AccountManager.AccountNickExists("Home"));
			Assert.True(Cell(main, "Home").Selected);
			// The new account is already written to Accounts.xml in the data folder while the
			// program still runs.
			Assert.Contains("<Nickname>Home</Nickname>", File.ReadAllText(ProgramHelpers.DataFile("Accounts.xml")));
			Assert.True(settings.Saved);
			main.Close();
		}

		[Fact]
		public void AddRefusesAnEmptyNicknameANicknameInUseAndAPortBelowOne()
		{
			TangoNotifyForm main = ProgramHelpers.StartProgram();
			SettingsView settings = OpenSettings(main);
			Fill(settings, "Home", "21");
			Click(settings, "addButton");

			// One dialog type serves both nickname errors: an empty nickname gives ExistsError
			// false, and a nickname already in use gives true.
			Fill(settings, "", "21");
			List<Form> shown = Click(settings, "addButton");
			Assert.IsType<TangoAccountsNicknameErrorDialog>(Assert.Single(shown));
			Assert.False(((TangoAccountsNicknameErrorDialog)shown[0]).ExistsError);

			Fill(settings, "Home", "21");
			shown = Click(settings, "addButton");
			Assert.True(((TangoAccountsNicknameErrorDialog)Assert.Single(shown)).ExistsError);

			// A port of 0 is below one and brings a dialog titled "Port Error!" instead of the
			// nickname dialog.
			Fill(settings, "Work", "0");
			shown = Click(settings, "addButton");
			Assert.Equal("Port Error!", Assert.Single(shown).Text);

			// None of the three refused adds was kept; only the first Home remains.
			Assert.Single(main.AccountManager.Accounts);
			main.Close();
		}

		[Fact]
		public void SavingAnEditedAccountRenamesItAndItsBox()
		{
			TangoNotifyForm main;
			SettingsView settings;
			TangoDropBox box = HomeInItsBox(out main, out settings);
			// The view is cleared, so the address checked next can only come from the cell click.
			settings.ResetAll();

			// A click on the account's cell loads it into the Settings view.
			ProgramHelpers.Call(Cell(main, "Home"), "OnClick", System.EventArgs.Empty);
			Assert.Equal("127.0.0.1", settings.Address);
			settings.NickName = "Cottage";
			settings.Port = "2121";
			Assert.Empty(Click(settings, "saveButton"));

			// The box bound to Home follows the rename to Cottage.
			Assert.Equal("Cottage", box.Nickname);
			Assert.Equal("2121", main.AccountManager.GetAccount("Cottage").Port);
			Assert.NotNull(Cell(main, "Cottage"));
			Assert.Contains("<Nickname>Cottage</Nickname>", File.ReadAllText(ProgramHelpers.DataFile("Accounts.xml")));
			main.Close();
		}

		[Fact]
		public void SavingALoadedAccountKeepsItsOwnSecureOptions()
		{
			// Secure transfers are a Pro job: the edition is set here, no key makes it.
			TangoNotifyForm main = ProgramHelpers.StartProgram();
			Registrar.IsPro = true;
			TangoDropBoxAccount account = ProgramHelpers.ServerAccount("Safe", false, "/");
			// These options are set on the account directly, not through the view; the save below
			// changes only the folder and must leave them as they are.
			account.Secure = true;
			account.Security = "Implicit";
			account.Protocol = "TLS";
			account.Cipher = "Secure Only";
			main.AccountManager.AddAccount(account);
			SettingsView settings = OpenSettings(main);
			settings.EditAccount("Safe");
			settings.Folder = "/elsewhere";
			Assert.Empty(Click(settings, "saveButton"));

			Assert.Equal("/elsewhere", account.Folder);
			Assert.Equal("Implicit", account.Security);
			Assert.Equal("TLS", account.Protocol);
			Assert.Equal("Secure Only", account.Cipher);
			main.Close();
		}

		[Fact]
		public void UnsavedEditsAreOfferedForSavingBeforeAnotherAccountIsEdited()
		{
			TangoNotifyForm main;
			SettingsView settings;
			HomeInItsBox(out main, out settings);
			Fill(settings, "Work", "21");
			Click(settings, "addButton");
			ProgramHelpers.Call(Cell(main, "Home"), "OnClick", System.EventArgs.Empty);
			settings.Folder = "/edited";

			// Work's cell is clicked while Home has an unsaved folder edit; answering "Save
			// Changes?" with OK saves the edit to Home, then loads Work into the view and selects
			// its cell.
			List<Form> shown = ProgramHelpers.AnswerDialogs(delegate { ProgramHelpers.Call(Cell(main, "Work"), "OnClick", System.EventArgs.Empty); }, delegate { return DialogResult.OK; });

			Assert.Equal("Save Changes?", Assert.Single(shown).Text);
			Assert.Equal("/edited", main.AccountManager.GetAccount("Home").Folder);
			Assert.Equal("Work", settings.NickName);
			Assert.True(Cell(main, "Work").Selected);
			main.Close();
		}

		[Fact]
		public void DeletingAnAccountRemovesItAndClosesItsBox()
		{
			TangoNotifyForm main;
			SettingsView settings;
			TangoDropBox box = HomeInItsBox(out main, out settings);

			ProgramHelpers.Field<MenuItem>(Cell(main, "Home"), "deleteMenuItem").PerformClick();

			Assert.False(main.AccountManager.AccountNickExists("Home"));
			Assert.Null(Cell(main, "Home"));
			// The only box was bound to Home and is closed along with the account.
			Assert.Empty(ProgramHelpers.Field<ArrayList>(main, "_boxes"));
			Assert.DoesNotContain("Home", File.ReadAllText(ProgramHelpers.DataFile("Accounts.xml")));
			main.Close();
		}
	}
}
