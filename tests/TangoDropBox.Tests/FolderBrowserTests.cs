/*
 * Drives the server folder browser opened from the Settings view against the local FTP server,
 * with the account fields set to that server's user. Each test makes a uniquely named folder under
 * the server root and opens the browser inside AnswerDialogs. In the callback that answers the
 * browser, it activates the browser, waits for the listing and moves between folders, recording
 * what the browser shows so it can be checked after the browser closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Selnodor.TangoDropBox.Tests
{
	public class FolderBrowserTests
	{
		/// <summary>
		/// Sorted, so comparisons do not depend on the order in which the server lists folders.
		/// </summary>
		static List<string> Folders(TangoFolderBrowser browser)
		{
			List<string> names = new List<string>();
			foreach(ListViewItem item in ProgramHelpers.Field<TangoFolderBrowserView>(browser, "browserView").Items)
				names.Add(item.Text);
			names.Sort();
			return names;
		}

		/// <summary>
		/// Selects the named item and unselects all others, so a double click or OK acts on that
		/// folder alone.
		/// </summary>
		static void Select(TangoFolderBrowser browser, string name)
		{
			foreach(ListViewItem item in ProgramHelpers.Field<TangoFolderBrowserView>(browser, "browserView").Items)
				item.Selected = item.Text == name;
		}

		/// <summary>A started program whose account manager holds the local FTP server's user, in folder.</summary>
		static SettingsView ManagerOnServer(out TangoNotifyForm main, string folder)
		{
			main = ProgramHelpers.StartProgram();
			main.ManageAccounts();
			SettingsView settings = ProgramHelpers.Field<TangoAccountDialog>(main, "accountDialog").SettingsView;
			settings.Address = "127.0.0.1";
			settings.Port = ProgramHelpers.ServerPort;
			settings.UserName = "tango";
			settings.Password = "dropbox";
			settings.Folder = folder;
			return settings;
		}

		[Fact]
		public void BrowsesTheServerFoldersCreatesOneAndHandsThePathBack()
		{
			// A Guid in the name keeps each run apart from folders other runs leave under the
			// shared server root.
			string top = "browse-" + Guid.NewGuid().ToString("N");
			string root = ProgramHelpers.ServerRoot;
			Directory.CreateDirectory(Path.Combine(root, top, "alpha", "inner"));
			Directory.CreateDirectory(Path.Combine(root, top, "beta"));
			// A plain file, which the expected lists below leave out: only folders are shown.
			File.WriteAllText(Path.Combine(root, top, "file.txt"), "not a folder");
			TangoNotifyForm main;
			SettingsView settings = ManagerOnServer(out main, "/" + top);

			List<string> seen = new List<string>();
			// Through the Browse button, as the user opens the browser.
			List<Form> shown = ProgramHelpers.AnswerDialogs(delegate { ProgramHelpers.Call(settings, "browseButton_Click", null, EventArgs.Empty); }, delegate(Form dialog)
			{
				// Pressing newFolder inside the browser brings up this dialog; it is answered with
				// the name "made" and OK, so the folder is created on the server.
				TangoServerNewFolderDialog newFolder = dialog as TangoServerNewFolderDialog;
				if(newFolder != null)
				{
					newFolder.NewFolderName.Text = "made";
					return DialogResult.OK;
				}
				TangoFolderBrowser browser = dialog as TangoFolderBrowser;
				if(browser == null)
					return DialogResult.Cancel;
				// The browser connects when it is activated; Xvfb has no window manager to do that.
				ProgramHelpers.Call(browser, "OnActivated", EventArgs.Empty);
				ProgramHelpers.WaitFor(delegate { return Folders(browser).Count > 0; }, 20);
				seen.Add(browser.FolderPath + ": " + string.Join(",", Folders(browser)));
				Select(browser, "alpha");
				ProgramHelpers.Call(browser, "browserView_DoubleClick", browser, EventArgs.Empty);
				seen.Add(browser.FolderPath + ": " + string.Join(",", Folders(browser)));
				// upFolder goes back from alpha to the top folder, where the new folder is then
				// made.
				ProgramHelpers.Call(browser, "button_click", "upFolder");
				ProgramHelpers.Call(browser, "button_click", "newFolder");
				seen.Add(browser.FolderPath + ": " + string.Join(",", Folders(browser)));
				Select(browser, "beta");
				// OK with beta selected hands the path of beta back to the Settings view's Folder.
				return DialogResult.OK;
			});

			// The browser and the new-folder dialog.
			Assert.Equal(2, shown.Count);
			Assert.Equal(new string[] { "/" + top + ": alpha,beta", "/" + top + "/alpha: inner", "/" + top + ": alpha,beta,made" }, seen);
			Assert.True(Directory.Exists(Path.Combine(root, top, "made")));
			Assert.Equal("/" + top + "/beta", settings.Folder);
			main.Close();
		}

		[Fact]
		public void AMissingStartFolderListsTheLoginFolderAndARefusedFolderIsShown()
		{
			string gone = "gone-" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.Combine(ProgramHelpers.ServerRoot, gone));
			TangoNotifyForm main;
			SettingsView settings = ManagerOnServer(out main, "/missing-" + Guid.NewGuid().ToString("N"));

			string[] seen = new string[2];
			// Opened through Browse directly, not through the button.
			List<Form> shown = ProgramHelpers.AnswerDialogs(delegate { settings.Browse(); }, delegate(Form dialog)
			{
				TangoFolderBrowser browser = dialog as TangoFolderBrowser;
				// The error dialog, the only other one shown, is answered with OK.
				if(browser == null)
					return DialogResult.OK;
				ProgramHelpers.Call(browser, "OnActivated", EventArgs.Empty);
				// The start folder does not exist, so the browser lists the login folder, where
				// the gone folder was made.
				ProgramHelpers.WaitFor(delegate { return Folders(browser).Contains(gone); }, 20);
				seen[0] = browser.FolderPath;
				// The server no longer has the folder the list shows.
				Directory.Delete(Path.Combine(ProgramHelpers.ServerRoot, gone));
				Select(browser, gone);
				ProgramHelpers.Call(browser, "browserView_DoubleClick", browser, EventArgs.Empty);
				// The refused change leaves the browser's path at the login folder.
				seen[1] = ProgramHelpers.Field<string>(browser, "path");
				return DialogResult.Cancel;
			});

			Assert.Equal(2, shown.Count);
			Assert.Equal("FTP Change Folder Error", shown[1].Text);
			Assert.Equal(new string[] { "/", "/" }, seen);
			main.Close();
		}
	}
}
