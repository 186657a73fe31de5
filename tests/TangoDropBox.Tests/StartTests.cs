/*
 * Starts the program as Main would, on cleared data and in the standard edition, and checks its
 * first state: the tray icon shows, one box with no account exists, and the upgrade and register
 * items are both offered. Closing the main form writes Accounts.xml, DropBoxCache.xml and
 * Preferences.xml.
 */
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Selnodor.TangoDropBox.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartsWithTrayIconAndOneEmptyBoxInTheStandardEditionAndSavesOnExit()
		{
			ProgramHelpers.CleanData();
			Registrar.IsPro = false;
			TangoNotifyForm main = new TangoNotifyForm();
			// Show raises Load, as Application.Run in Main does.
			main.Show();

			Assert.True(ProgramHelpers.Field<NotifyIcon>(main, "_trayIcon").Visible);
			ArrayList boxes = ProgramHelpers.Field<ArrayList>(main, "_boxes");
			Assert.Single(boxes);
			Assert.Null(((TangoDropBox)boxes[0]).Account);
			Assert.False(Registrar.IsPro);
			Assert.True(ProgramHelpers.Field<MenuItem>(main, "upgradeMenuItem").Visible);
			Assert.True(ProgramHelpers.Field<MenuItem>(main, "_registerMenuItem").Visible);

			main.Close();
			Assert.True(File.Exists(ProgramHelpers.DataFile("Accounts.xml")));
			Assert.True(File.Exists(ProgramHelpers.DataFile("DropBoxCache.xml")));
			Assert.True(File.Exists(ProgramHelpers.DataFile("Preferences.xml")));
		}
	}
}
