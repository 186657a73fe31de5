/*
 * Drives the tray and box menus of a started program through their private menu items and checks
 * what each click changes: every box's stay-on-top flag, the Settings view, the sound switch, the
 * saved preferences file, and the account and timeout a box shows. Each test begins with
 * ProgramHelpers.StartProgram, so the data files are cleared and the edition is standard until the
 * test sets Registrar.IsPro. Each test ends by closing the main form, which writes the data files.
 * The second test then builds a new TangoNotifyForm to check what the next start reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Selnodor.TangoDropBox.Tests
{
	public class MenuTests
	{
		/// <summary>
		/// Returns the main form's private box list by reflection, and callers cast its items to
		/// TangoDropBox; it is fetched again after each change, since AddBox adds to it.
		/// </summary>
		static ArrayList Boxes(TangoNotifyForm main)
		{
			return ProgramHelpers.Field<ArrayList>(main, "_boxes");
		}

		/// <summary>
		/// Finds a tray menu item by its private field name and runs its Click handler, as a click
		/// in the tray menu would.
		/// </summary>
		static void ClickTrayItem(TangoNotifyForm main, string item)
		{
			ProgramHelpers.Field<MenuItem>(main, item).PerformClick();
		}

		[Fact]
		public void TrayMenuSettingsReachThePreferencesEveryBoxAndTheSettingsView()
		{
			TangoNotifyForm main = ProgramHelpers.StartProgram();
			// More boxes are a Pro job: the edition is set here, no key makes it.
			Registrar.IsPro = true;
			main.AddBox();
			// The start makes one box and AddBox a second, giving two.
			Assert.Equal(2, Boxes(main).Count);
			SettingsView settings = ProgramHelpers.Field<TangoAccountDialog>(main, "accountDialog").SettingsView;

			// The effect of these three clicks is checked below on every box, on the Settings
			// view, on the sound player and in Preferences.xml.
			ClickTrayItem(main, "onTopMenuItem");
			ClickTrayItem(main, "lockPositionMenuItem");
			ClickTrayItem(main, "soundOffMenuItem");

			foreach(TangoDropBox box in Boxes(main))
				Assert.False(box.TopMost);
			Assert.False(settings.OnTop);
			Assert.True(settings.LockPostions);
			Assert.False(settings.Sound);
			Assert.False(main.Sounds.On);
			// StayOnTop and LockPosition are already in the file while the program runs; Sound is
			// looked for only after Close.
			string saved = File.ReadAllText(ProgramHelpers.DataFile("Preferences.xml"));
			Assert.Contains("<StayOnTop>false</StayOnTop>", saved);
			Assert.Contains("<LockPosition>true</LockPosition>", saved);

			// The Settings view's check box does what the tray item does.
			settings.OnTop = true;
			// Setting OnTop from the Settings view ticks the tray item and raises every box again,
			// so the two controls stay in step both ways.
			Assert.True(ProgramHelpers.Field<MenuItem>(main, "onTopMenuItem").Checked);
			foreach(TangoDropBox box in Boxes(main))
				Assert.True(box.TopMost);
			main.Close();
			Assert.Contains("<Sound>false</Sound>", File.ReadAllText(ProgramHelpers.DataFile("Preferences.xml")));
		}

		[Fact]
		public void NextStartReopensTheBoxesOfTheLastRunWithTheirPlacesAndColours()
		{
			TangoNotifyForm main = ProgramHelpers.StartProgram();
			Registrar.IsPro = true;
			// Home is the box made at start and Work the one AddBox makes; each gets its own
			// place, and Home gets red from its box menu.
			foreach(string name in new string[] { "Home", "Work" })
			{
				TangoDropBoxAccount account = new TangoDropBoxAccount();
				account.Nickname = name;
				main.AccountManager.AddAccount(account);
			}
			TangoDropBox home = (TangoDropBox)Boxes(main)[0];
			home.SetAccount("Home");
			ProgramHelpers.Field<MenuItem>(home, "redColorMenuItem").PerformClick();
			home.Location = new Point(120, 80);
			main.AddBox();
			TangoDropBox work = (TangoDropBox)Boxes(main)[1];
			work.SetAccount("Work");
			work.Location = new Point(500, 300);
			// The colour chosen on the box is stored on its account.
			Assert.Equal("Red", main.AccountManager.GetAccount("Home").Color);
			main.Close();

			// StartProgram is not used here, because its CleanData would delete the files the
			// first run saved; the edition is set again before the new form loads.
			Registrar.IsPro = true;
			main = new TangoNotifyForm();
			main.Show();
			// The boxes come back in the order they were made, each with its nickname, location
			// and colour tick.
			Assert.Equal(2, Boxes(main).Count);
			home = (TangoDropBox)Boxes(main)[0];
			work = (TangoDropBox)Boxes(main)[1];
			Assert.Equal("Home", home.Nickname);
			Assert.Equal(new Point(120, 80), home.Location);
			Assert.True(ProgramHelpers.Field<MenuItem>(home, "redColorMenuItem").Checked);
			Assert.Equal("Work", work.Nickname);
			Assert.Equal(new Point(500, 300), work.Location);
			main.Close();
		}

		[Fact]
		public void AnotherAccountFromTheBoxMenuTicksOnlyItsOwnTimeout()
		{
			TangoNotifyForm main = ProgramHelpers.StartProgram();
			// The two timeouts match the box menu's ten-minute and thirty-second items, as the
			// click on tenMinutes below sets 600000.
			foreach(int timeout in new int[] { 600000, 30000 })
			{
				TangoDropBoxAccount account = new TangoDropBoxAccount();
				account.Nickname = "Wait " + timeout;
				account.Timeout = timeout;
				main.AccountManager.AddAccount(account);
			}
			TangoDropBox box = (TangoDropBox)Boxes(main)[0];
			foreach(string name in new string[] { "Wait 600000", "Wait 30000" })
			{
				// The box menu's account list, as its popup builds it.
				box.SetupAccountMenuItems();
				foreach(MenuItem item in ProgramHelpers.Field<MenuItem>(box, "_accountMenuItem").MenuItems)
					if(item.Text == name)
						item.PerformClick();
			}
			MenuItem tenMinutes = ProgramHelpers.Field<MenuItem>(box, "_connectionTimeout10min");
			// After the switch from the ten-minute account, only the thirty-second item is ticked.
			Assert.Equal("Wait 30000", box.Nickname);
			Assert.True(ProgramHelpers.Field<MenuItem>(box, "_connectionTimeout30secs").Checked);
			Assert.False(tenMinutes.Checked);

			// The timeout item writes to the box's current account, so this click sets Wait 30000
			// to 600000.
			tenMinutes.PerformClick();
			Assert.Equal(600000, main.AccountManager.GetAccount("Wait 30000").Timeout);
			main.Close();
		}

		[Fact]
		public void StandardEditionOffersTheUpgradeInsteadOfASecondBox()
		{
			TangoNotifyForm main = ProgramHelpers.StartProgram();
			main.SetupNewDropBoxMenuItems();
			// Item 4 of the tray menu is the new-box submenu that SetupNewDropBoxMenuItems fills,
			// and its first entry is Empty Box.
			MenuItem emptyBox = ProgramHelpers.Field<ContextMenu>(main, "contextMenu1").MenuItems[4].MenuItems[0];
			Assert.Equal("Empty Box", emptyBox.Text);

			// Every dialog that opens while the click runs is answered OK and collected in shown.
			List<Form> shown = ProgramHelpers.AnswerDialogs(delegate { emptyBox.PerformClick(); }, delegate { return DialogResult.OK; });

			// OK goes on to the purchase, which the licence stand-in answers unpaid.
			Assert.IsType<PurchaseProDialog>(Assert.Single(shown));
			// With nothing paid, no second box is made, the edition stays standard and the upgrade
			// item stays on offer.
			Assert.Single(Boxes(main));
			Assert.False(Registrar.IsPro);
			Assert.True(ProgramHelpers.Field<MenuItem>(main, "upgradeMenuItem").Visible);
			main.Close();
		}
	}
}
