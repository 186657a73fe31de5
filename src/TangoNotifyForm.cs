/*
 * Runs a hidden tool window that sits in the notification area and owns every drop box window.
 * Main allows a single process: a second one brings the first one's window forward, shows a
 * message and exits. The constructor builds the cache, preferences, account and proxy managers and
 * wires up the tray icon and menu. Load then checks licensing, syncs menu check marks and the
 * settings dialog with preferences and the registry, and reopens the boxes named in the cache. The
 * _boxes list is the shared state: AddBox fills it, box_Closed empties it, and the hide, show,
 * size, opacity and top-most code loops over it. ClosingCleanup runs on both form closing and
 * session ending, saving open box names, box locations and all managers.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Diagnostics;
namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// A invisible form for containing drop box windows and getting events
	/// </summary>
	public class TangoNotifyForm : System.Windows.Forms.Form
	{
		//Static and Constants

		private const int NEW_BOX_MENU_INDEX = 4;
		/// <summary>
		/// Win32 index of the extended window style and its flags. WS_EX_TOOLWINDOW keeps the
		/// window out of the taskbar and Alt+Tab.
		/// </summary>
		private const int GWL_EXSTYLE = -20;
		private const int WS_EX_TOOLWINDOW = 0x80;
		private const int WS_EX_APPWINDOW = 0x40000;

		/// <summary>
		/// These user32 imports let the constructor read the extended style, OR in a flag, and
		/// write it back.
		/// </summary>
		[DllImport("user32.dll" , EntryPoint = "SetWindowLong")]
			public static extern int SetWindowLong
			(IntPtr window, int index, int value);

		[DllImport("user32.dll", EntryPoint="GetWindowLong")]
			public static extern int GetWindowLong
			(IntPtr window, int index);

		//Variables

		private System.Windows.Forms.NotifyIcon _trayIcon = new System.Windows.Forms.NotifyIcon();
		/// <summary>
		/// Holds every open TangoDropBox. AddBox adds to it and box_Closed removes from it. It is
		/// non-generic, so loops cast each item to TangoDropBox.
		/// </summary>
		private ArrayList _boxes = new ArrayList();
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem exitMenuItem;
		private System.Windows.Forms.MenuItem manageMenuItem;
		private System.Windows.Forms.MenuItem hideAllMenuItem;
		private System.Windows.Forms.MenuItem showAllMenuItem;
		private System.Windows.Forms.MenuItem onTopMenuItem;
		private System.Windows.Forms.MenuItem aboutMenuItem;
		private System.Windows.Forms.MenuItem newDropBoxMenuItem;
		private System.Windows.Forms.MenuItem lockPositionMenuItem;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem soundMenuItem;
		private System.Windows.Forms.MenuItem soundOnMenuItem;
		private System.Windows.Forms.MenuItem soundOffMenuItem;
		private System.Windows.Forms.MenuItem autostartMenuItem;
		/// <summary>
		/// Set by the tray icon's MouseDown, because the Click event arguments carry no button.
		/// </summary>
		private System.Windows.Forms.MouseButtons _mouseButton;
		private System.Drawing.Point _mousePoint;
		/// <summary>
		/// Null whenever the settings dialog is closed. Every method that mirrors a setting into it
		/// checks for null first.
		/// </summary>
		private TangoAccountDialog accountDialog;

		private TangoDropBoxAccountManager accountManager;
		private TangoDropBoxPreferencesManager preferencesManager;
		private TangoDropBoxCacheManager cacheManager;
		private TangoProxyManager proxyManager;

		//Esellerate module
		private TangoEsellerateModule esellerateModule;
		/// <summary>
		/// A single static instance shared by the whole process and exposed through AdLoader.
		/// </summary>
		static DropBoxAdLoader adLoader = new DropBoxAdLoader();
		private TangoSounds sounds = new TangoSounds();
		private System.Windows.Forms.MenuItem emptyBoxMenuItem;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem upgradeMenuItem;
		private MenuItem _registerMenuItem;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructor
		/// </summary>
		public TangoNotifyForm()
		{
			// Must run first so that contextMenu1 exists before it is attached to the tray icon
			// below.
			InitializeComponent();

			this.WindowState = FormWindowState.Minimized;
			this.ShowInTaskbar = false;

			//Get the window's current style.
			int windowStyle = TangoNotifyForm.GetWindowLong(this.Handle, TangoNotifyForm.GWL_EXSTYLE);
				
			//Set the window style to tool window
			TangoNotifyForm.SetWindowLong(this.Handle, TangoNotifyForm.GWL_EXSTYLE, windowStyle | TangoNotifyForm.WS_EX_TOOLWINDOW);

			//Initialize cache
			cacheManager = new TangoDropBoxCacheManager();

			//Initialize preferences
			preferencesManager = new TangoDropBoxPreferencesManager();

			//Initialize account manager
			accountManager = new TangoDropBoxAccountManager(this);

			//Initialize proxy manager
			proxyManager = new TangoProxyManager(preferencesManager.Preferences);

			// Loads the embedded icon resource, then re-creates it at 16x16 to fit the tray.
			_trayIcon.Icon				= new System.Drawing.Icon(typeof(TangoNotifyForm), "DropboxArrow16.ico");
			_trayIcon.Icon				= new System.Drawing.Icon(_trayIcon.Icon, 16,16);
			_trayIcon.Click				+= new EventHandler(_trayIcon_Click);
			// MouseDown fires before Click, so _trayIcon_Click sees the button from the same
			// press.
			_trayIcon.MouseDown			+= new MouseEventHandler(_trayIcon_MouseDown);
			_trayIcon.ContextMenu		= contextMenu1;
			_trayIcon.Text				= "Tango DropBox";
			this.Load					+= new EventHandler(TangoNotifyForm_Load);
			this.Closing				+= new CancelEventHandler(TangoNotifyForm_Closing);
			contextMenu1.Popup			+= new EventHandler(contextMenu1_Popup);
			// SessionEnding is a static system event. Its handler saves state at logoff or
			// shutdown.
			SystemEvents.SessionEnding	+= new SessionEndingEventHandler(SystemEvents_SessionEnding);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is never assigned in InitializeComponent, so the null check decides
			// whether anything is disposed here.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the tray menu, where each Index matches the item's position in the AddRange
		/// array. newDropBoxMenuItem sits at position 4, equal to NEW_BOX_MENU_INDEX, and
		/// SetupNewDropBoxMenuItems replaces it on every popup. BackColor matches TransparencyKey
		/// and the client height is zero, so the form never shows.
		/// </summary>
		private void InitializeComponent()
		{
			this.contextMenu1 = new ContextMenu();

			upgradeMenuItem = new System.Windows.Forms.MenuItem();
			menuItem6 = new System.Windows.Forms.MenuItem();
			manageMenuItem = new System.Windows.Forms.MenuItem();
			newDropBoxMenuItem = new System.Windows.Forms.MenuItem();
			emptyBoxMenuItem = new System.Windows.Forms.MenuItem();
			menuItem3 = new System.Windows.Forms.MenuItem();
			menuItem5 = new System.Windows.Forms.MenuItem();
			hideAllMenuItem = new System.Windows.Forms.MenuItem();
			showAllMenuItem = new System.Windows.Forms.MenuItem();
			menuItem4 = new System.Windows.Forms.MenuItem();
			autostartMenuItem = new System.Windows.Forms.MenuItem();
			onTopMenuItem = new System.Windows.Forms.MenuItem();
			lockPositionMenuItem = new System.Windows.Forms.MenuItem();
			soundMenuItem = new System.Windows.Forms.MenuItem();
			soundOnMenuItem = new System.Windows.Forms.MenuItem();
			soundOffMenuItem = new System.Windows.Forms.MenuItem();
			menuItem1 = new System.Windows.Forms.MenuItem();
			aboutMenuItem = new System.Windows.Forms.MenuItem();
			exitMenuItem = new System.Windows.Forms.MenuItem();
			_registerMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.upgradeMenuItem,
																						 this._registerMenuItem,
																						 this.menuItem6,
																						 this.manageMenuItem,
																						 this.newDropBoxMenuItem,
																						 this.menuItem5,
																						 this.hideAllMenuItem,
																						 this.showAllMenuItem,
																						 this.menuItem4,
																						 this.autostartMenuItem,
																						 this.onTopMenuItem,
																						 this.lockPositionMenuItem,
																						 this.soundMenuItem,
																						 this.menuItem1,
																						 this.aboutMenuItem,
																						 this.exitMenuItem});
			// 
			// upgradeMenuItem
			// 
			upgradeMenuItem.Index = 0;
			upgradeMenuItem.Text = "Upgrade to Tango DropBox Pro";
			upgradeMenuItem.Click += new EventHandler(upgradeMenuItem_Click);
			// 
			// menuItem6
			// 
			menuItem6.Index = 2;
			menuItem6.Text = "-";
			// 
			// _registerMenuItem
			// 
			_registerMenuItem.Index = 1;
			_registerMenuItem.Text = "Register Tango DropBox Pro";
			_registerMenuItem.Click += new EventHandler(_registerMenuItem_Click);

			// 
			// manageMenuItem
			// 
			this.manageMenuItem.Index = 3;
			this.manageMenuItem.Text = "Manage Accounts/Preferences";
			this.manageMenuItem.Click += new System.EventHandler(this.manageMenuItem_Click);
			// 
			// newDropBoxMenuItem
			// 
			this.newDropBoxMenuItem.Index = 4;
			this.newDropBoxMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.emptyBoxMenuItem,
																								this.menuItem3});
			this.newDropBoxMenuItem.Text = "Create New DropBox";
			this.newDropBoxMenuItem.Click += new System.EventHandler(this.newDropBoxMenuItem_Click);
			// 
			// emptyBoxMenuItem
			// 
			this.emptyBoxMenuItem.Index = 0;
			this.emptyBoxMenuItem.Text = "Empty Box";
			this.emptyBoxMenuItem.Click += new System.EventHandler(this.emptyBoxMenuItem_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "-";
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 5;
			this.menuItem5.Text = "-";
			// 
			// hideAllMenuItem
			// 
			this.hideAllMenuItem.Index = 6;
			this.hideAllMenuItem.Text = "Hide All Boxes";
			this.hideAllMenuItem.Click += new System.EventHandler(this.hideAllMenuItem_Click);
			// 
			// showAllMenuItem
			// 
			this.showAllMenuItem.Index = 7;
			this.showAllMenuItem.Text = "Show All Boxes";
			this.showAllMenuItem.Visible = false;
			this.showAllMenuItem.Click += new System.EventHandler(this.showAllMenuItem_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 8;
			this.menuItem4.Text = "-";
			// 
			// autostartMenuItem
			// 
			this.autostartMenuItem.Index = 9;
			this.autostartMenuItem.Text = "Autostart";
			this.autostartMenuItem.Click += new System.EventHandler(this.autostartMenuItem_Click);
			// 
			// onTopMenuItem
			// 
			this.onTopMenuItem.Checked = true;
			this.onTopMenuItem.Index = 10;
			this.onTopMenuItem.Text = "Stay On Top";
			this.onTopMenuItem.Click += new System.EventHandler(this.onTopMenuItem_Click);
			// 
			// lockPositionMenuItem
			// 
			this.lockPositionMenuItem.Index = 11;
			this.lockPositionMenuItem.Text = "Lock Position";
			this.lockPositionMenuItem.Click += new System.EventHandler(this.lockPositionMenuItem_Click);
			// 
			// soundMenuItem
			// 
			this.soundMenuItem.Index = 12;
			this.soundMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.soundOnMenuItem,
																						   this.soundOffMenuItem});
			this.soundMenuItem.Text = "Sound";
			// 
			// soundOnMenuItem
			// 
			this.soundOnMenuItem.Checked = true;
			this.soundOnMenuItem.Index = 0;
			this.soundOnMenuItem.RadioCheck = true;
			this.soundOnMenuItem.Text = "On";
			this.soundOnMenuItem.Click += new System.EventHandler(this.soundOnMenuItem_Click);
			// 
			// soundOffMenuItem
			// 
			this.soundOffMenuItem.Index = 1;
			this.soundOffMenuItem.RadioCheck = true;
			this.soundOffMenuItem.Text = "Off";
			this.soundOffMenuItem.Click += new System.EventHandler(this.soundOffMenuItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 13;
			this.menuItem1.Text = "-";
			// 
			// aboutMenuItem
			// 
			this.aboutMenuItem.Index = 14;
			this.aboutMenuItem.Text = "About Tango DropBox";
			this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
			// 
			// exitMenuItem
			// 
			this.exitMenuItem.Index = 15;
			this.exitMenuItem.Text = "Exit";
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			// 
			// TangoNotifyForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(150, 0);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "TangoNotifyForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TransparencyKey = System.Drawing.Color.WhiteSmoke;
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Process currentProcess		= System.Diagnostics.Process.GetCurrentProcess();
			Process [] processes		= System.Diagnostics.Process.GetProcessesByName(currentProcess.ProcessName);
			// The list includes this process, so a length above one means another instance with
			// the same process name is running.
			if(processes.Length > 1)
			{
				try
				{
					Process [] allProcesses = System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName);
					foreach (Process testProcess in allProcesses)
					{
						if (testProcess.Id != System.Diagnostics.Process.GetCurrentProcess().Id)
						{
							// Converts the other instance's main window handle to a uint through
							// its string form. Any exception here reaches the catch, which prints
							// it, and Main returns without starting a form.
							WindowsHelper.ActivateWindowByHandle(uint.Parse(testProcess.MainWindowHandle.ToString()));

							TangoGenericErrorDialog d = new TangoGenericErrorDialog(null);
							d.TitleText	= "Multiple Application Error";
							d.LabelText	= "Tango DropBox is already running.  Look for the DropBox icon in the notification area next to the clock.";
							d.ShowDialog();
							// Exits after the first other process is found, so the loop never goes
							// past it.
							Environment.Exit(0);
						}
					}
				}
				catch(Exception e)
				{
					Console.WriteLine(e.ToString());
				}
			}
			else
			{
				// The only path that starts the message loop.
				Application.Run(new TangoNotifyForm());
			}
		}

		private void TangoNotifyForm_Load(object sender, EventArgs e)
		{
			esellerateModule = new TangoEsellerateModule(this);

			// In an IS_AGILE build the app is always Pro and must be activated before use. If the
			// purchase call fails, or activation is still missing afterwards, Load closes the form
			// and returns before the tray icon is shown.
			if(TangoConstants.IS_AGILE)
			{
				Registrar.IsPro = true;
				upgradeMenuItem.Visible = false;
				menuItem6.Visible = false;

				TangoGenericDialog genericDialog = new TangoGenericDialog(null, false);
				genericDialog.TitleText = "Agile Paper DropBox Activation";
				genericDialog.LabelText = "The Agile Paper DropBox must be activated before it can be used.";
				if(esellerateModule.Activated() == false)
				{
					genericDialog.ShowDialog();
					if(!esellerateModule.Purchase())
					{
						genericDialog.ShowDialog(); //no internet connection
						Close();
						return;
					}
					else
					{
						if(!esellerateModule.Activated())
						{
							genericDialog.ShowDialog();  //purchase declined
							Close();
							return;
						}
					}
				}
				else
				{
					// The serial number is copied only when activation already existed at startup.
					Registrar.SerialNumber = esellerateModule.SerialNumber;
				}
			}
			else
			{
				// In a standard build an existing activation switches to Pro and hides the
				// upgrade, separator and register items.
				if(esellerateModule.Activated())
				{
					Registrar.IsPro = true;
					upgradeMenuItem.Visible = false;
					menuItem6.Visible = false;
					_registerMenuItem.Visible = false;
					Registrar.SerialNumber = esellerateModule.SerialNumber;
				}
			}

			_trayIcon.Visible = true;

			// The settings dialog is created now but not shown, so it can hold settings.
			// ManageAccounts reuses it until it is closed.
			accountDialog = new TangoAccountDialog(this);
			accountDialog.SettingsView.SizeTrackBar.Value		= preferencesManager.Preferences.Size;
			// Opacity is stored as a fraction and scaled to the track bar's integer range, for
			// example 0.85 becomes 85.
			accountDialog.SettingsView.OpacityTrackBar.Value	= Convert.ToInt32(preferencesManager.Preferences.Opacity * 100);
			accountDialog.Closed								+= new EventHandler(accountDialog_Closed);
			if(Registrar.IsPro)
			{
				accountDialog.SetActive();
			}
			try
			{
				//Check if autostart registry entry exists
				using(RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run"))
				{
					// Autostart counts as on only for a non-empty string value. Any exception,
					// such as a missing key leaving rk null, falls to the catch and leaves it off.
					string registryValue = rk.GetValue("Tango DropBox") as string;
					if(registryValue != null && registryValue.Length > 0)
					{
						autostartMenuItem.Checked						= true;
						accountDialog.SettingsView.AutoStart			= true;
					}
					else
					{
						autostartMenuItem.Checked						= false;
						accountDialog.SettingsView.AutoStart			= false;
					}
				}
			}
			catch
			{
				autostartMenuItem.Checked	= false;
				accountDialog.SettingsView.AutoStart	= false;
			}

			onTopMenuItem.Checked								= preferencesManager.Preferences.StayOnTop;
			accountDialog.SettingsView.OnTop					= preferencesManager.Preferences.StayOnTop;
			lockPositionMenuItem.Checked						= preferencesManager.Preferences.LockPosition;
			accountDialog.SettingsView.LockPostions				= preferencesManager.Preferences.LockPosition;
			if(preferencesManager.Preferences.Sound)
			{
				// PerformClick raises Click, but the handlers call Sound only when the item is
				// unchecked. soundOnMenuItem starts checked, so this click does not call Sound,
				// while the Off branch does.
				this.soundOnMenuItem.PerformClick();
				accountDialog.SettingsView.Sound				= true;
			}
			else
			{
				soundOffMenuItem.PerformClick();
				accountDialog.SettingsView.Sound				= false;
			}
		   
			// Reopens the cached boxes in order. Without Pro the loop stops after the first name,
			// and AddBox(name) itself also refuses once a box is open.
			if(cacheManager.Cache.BoxNames.Count > 0)
			{
				foreach(string name in cacheManager.Cache.BoxNames)
				{
					TangoDropBox tdb = AddBox(name);
					if(tdb != null)
						tdb.SetLocation();
					if(!Registrar.IsPro)
						break;
				}
			}
			else
			{
				AddBox();
			}

		}

		private void box_Closed(object sender, EventArgs e)
		{
			// The sender is the closed box, so _boxes keeps only open windows.
			_boxes.Remove(sender);
		}

		private void TangoNotifyForm_Closing(object sender, CancelEventArgs e)
		{
			ClosingCleanup();
		}

		private void _trayIcon_Click(object sender, EventArgs e)
		{
			// Only a left click shows the boxes. The right click opens contextMenu1 through the
			// icon's ContextMenu.
			if(MouseButtons.Left == _mouseButton)
			{
				ShowAllBoxes();
			}
		}

		private void _trayIcon_MouseDown(object sender, MouseEventArgs e)
		{
			_mouseButton	= e.Button;
			_mousePoint		= new Point(e.X, e.Y);
		}

		private void accountDialog_Closed(object sender, EventArgs e)
		{
			// Disposing and nulling the field makes the next ManageAccounts build a fresh dialog.
			accountDialog.Dispose();
			accountDialog					= null;
		}
		/// <summary>
		/// Create a new box with the default account settings
		/// </summary>
		public void AddBox()
		{
			// Performs no licence check, so callers such as emptyBoxMenuItem_Click and Load decide
			// whether a new box is allowed. TopMost comes from preferences here, while the named
			// overload uses the menu check, which OnTop keeps equal.
			TangoDropBox box							= new TangoDropBox(this);
			box.Show();
			box.Closed									+= new EventHandler(box_Closed);
			box.TopMost									= preferencesManager.Preferences.StayOnTop;
			_boxes.Add(box);
		}

		/// <summary>
		/// Create a new box with the specified account settings
		/// </summary>
		private TangoDropBox AddBox(string accountName)
		{
			// Without Pro only one box may be open. With any box already open this shows the
			// upgrade dialog and returns null.
			if(!Registrar.IsPro && _boxes.Count > 0)
			{
				ShowUpgradeDialog();
				return null;
			}

			// An exception from creating the box, SetAccount or Show produces an error dialog
			// naming the account. The method then returns null without adding the box.
			try
			{
				TangoDropBox box							= new TangoDropBox(this);
				box.Closed									+= new EventHandler(box_Closed); 
				box.TopMost									= onTopMenuItem.Checked;
				box.SetAccount(accountName);
				box.Show();
				_boxes.Add(box);
				return box;
			}
			catch
			{
				TangoGenericErrorDialog d = new TangoGenericErrorDialog(null);
				d.TitleText	= "Add Box Error";
				d.LabelText	= "There was an error loading the " + accountName + " DropBox.";
				d.ShowDialog();
				return null;
			}
		}

		/// <summary>
		/// Close the box with the specified name
		/// </summary>
		/// <param name="name"></param>
		public void CloseBox(string name)
		{
			// Closes the first box whose nickname matches. The break stops the loop before it
			// advances again, which matters because box_Closed removes items from this same list.
			foreach(TangoDropBox box in _boxes)
			{
				if(box.Nickname == name)
				{
					box.Close();
					box.Dispose();
					break;
				}
			}
		}

		/// <summary>
		/// Clears the cached names and rebuilds them from open boxes that have an account, so empty
		/// boxes are not remembered. Each location is written into its account object, so the loop
		/// must come before accountManager.Save.
		/// </summary>
		private void ClosingCleanup()
		{
			_trayIcon.Visible							= false;

			//save the state of the boxes for loading next time
			cacheManager.Cache.BoxNames.Clear();
			foreach(TangoDropBox box in _boxes)
			{
				if (box.Account != null)
				{
					cacheManager.Cache.BoxNames.Add(box.Account.Nickname);
					TangoDropBoxAccount dropboxAccount = box.Account;
					dropboxAccount.Location = box.Location;
				}

			}
			cacheManager.Save();

			accountManager.Save();

			preferencesManager.Save();
		}

		/// <summary>
		/// Show the content of the accounts defined by the tray app
		/// </summary>
		public void ManageAccounts()
		{
			// Rebuilds the dialog from the current menu check states, with size and opacity taken
			// from preferences.
			if(accountDialog == null)
			{
				accountDialog												= new TangoAccountDialog(this);
				accountDialog.SettingsView.SizeTrackBar.Value				= preferencesManager.Preferences.Size;
				accountDialog.SettingsView.OpacityTrackBar.Value			= Convert.ToInt32(preferencesManager.Preferences.Opacity * 100);
				accountDialog.Closed										+= new EventHandler(accountDialog_Closed);
				accountDialog.SettingsView.AutoStart						= autostartMenuItem.Checked;
				accountDialog.SettingsView.OnTop							= onTopMenuItem.Checked;
				accountDialog.SettingsView.LockPostions						= lockPositionMenuItem.Checked;
				if(Registrar.IsPro)
				{
					accountDialog.SetActive();
				}
			}
			accountDialog.Show();
			// Activate brings an already open dialog to the front.
			accountDialog.Activate();
		}

		/// <summary>
		/// Show the content of the accounts defined by the tray app and select
		/// the account by name
		/// </summary>
		/// <param name="selectedAccountName"></param>
		public void ManageAccounts(string selectedAccountName)
		{
			// Ensures the dialog exists before editing and selecting the named account.
			ManageAccounts();
			accountDialog.SettingsView.EditAccount(selectedAccountName);
			accountDialog.DeselectCells();
			accountDialog.SelectCell(selectedAccountName);
		}

		private void exitMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void manageMenuItem_Click(object sender, EventArgs e)
		{
			ManageAccounts();
		}

		private void hideAllMenuItem_Click(object sender, EventArgs e)
		{
			// Swaps the hide and show items so that only one of them is visible at a time.
			hideAllMenuItem.Visible			= false; 
			showAllMenuItem.Visible			= true;
			
			foreach(TangoDropBox box in _boxes)
			{
				box.Disappear(); 
			}
		}

		/// <summary>
		/// Show all the boxes that are hidden
		/// </summary>
		public void ShowAllBoxes()
		{
			hideAllMenuItem.Visible			= true; 
			showAllMenuItem.Visible			= false;
			
			foreach(TangoDropBox box in _boxes)
			{
				box.Reappear();
			}
		}

		private void showAllMenuItem_Click(object sender, EventArgs e)
		{
			ShowAllBoxes();
		}

		public void RefreshBoxAccount(string name)
		{
		}

		/// <summary>
		/// Shared by every account item in the submenu. The sender's Text is the account nickname,
		/// passed on as the account name. Without Pro a box is added only when none are open.
		/// </summary>
		private void newDropBoxMenuItem_Click(object sender, EventArgs e)
		{
			if (Registrar.IsPro == true)
			{
				AddBox(((MenuItem)sender).Text);
			}
			else
			{
				if (this._boxes.Count == 0)
				{
					AddBox(((MenuItem)sender).Text);
				}
				else
				{
					ShowUpgradeDialog();
				}
			}
		}

		private void contextMenu1_Popup(object sender, EventArgs e)
		{
			// Rebuilding on each popup keeps the account list and each item's enabled state
			// current.
			SetupNewDropBoxMenuItems();
		}

		private void aboutMenuItem_Click(object sender, EventArgs e)
		{
			TangoAboutBox box = new TangoAboutBox();
			box.Show();
		}

		private void autostartMenuItem_Click(object sender, EventArgs e)
		{
			// Passes the inverse of the current check. The called method then sets the check mark
			// itself, and does so in every branch.
			AutoStart(!autostartMenuItem.Checked);
		}

		private void onTopMenuItem_Click(object sender, EventArgs e)
		{
			OnTop(!onTopMenuItem.Checked);
		}

		private void lockPositionMenuItem_Click(object sender, EventArgs e)
		{
			LockPositions(!lockPositionMenuItem.Checked);
		}

		private void soundOnMenuItem_Click(object sender, EventArgs e)
		{
			// Works like a radio pair: clicking the already checked item does nothing.
			if(!soundOnMenuItem.Checked)
			{
				Sound(true);
			}
		}

		private void soundOffMenuItem_Click(object sender, EventArgs e)
		{
			if(!soundOffMenuItem.Checked)
			{
				Sound(false);
			}
		}

		/// <summary>
		/// The size of the windows in the application
		/// </summary>
		public int BoxSize
		{
			get
			{
				return preferencesManager.Preferences.Size;
			}
			// Stores the size and redraws every box. The value is persisted only later, when
			// ClosingCleanup saves preferences.
			set
			{
				preferencesManager.Preferences.Size = value;
				foreach(TangoDropBox box in _boxes)
				{
					box.Redraw();
				}
			}
		}

		/// <summary>
		/// The opacity of the windows in the application
		/// </summary>
		public double BoxOpacity
		{
			get
			{
				return preferencesManager.Preferences.Opacity;
			}
			// Sets each box's Opacity directly and redraws it. Like BoxSize, it is saved by
			// ClosingCleanup.
			set
			{
				preferencesManager.Preferences.Opacity	= value;
				foreach(TangoDropBox box in _boxes)
				{
					box.Opacity				= value;
					box.Redraw();
				}
			}
		}

		public TangoDropBoxAccountManager AccountManager
		{
			get
			{
				return accountManager;
			}
		}
		
		public TangoProxyManager ProxyManager
		{
			get
			{
				return proxyManager;
			}
		}

		/// <summary>
		/// Reports the first box whose nickname matches, or false when no box has that nickname.
		/// </summary>
		public bool AccountTransfering(string name)
		{
			foreach(TangoDropBox box in _boxes)
			{
				if(box.Nickname == name)
				{
					return box.Transfering;
				}
			}
		
			return false;
		}
	
		/// <summary>
		/// Returns true if there is an open box window containing the account with
		/// the same name.
		/// </summary>
		public bool AccountInUse(string name)
		{
			foreach(TangoDropBox box in _boxes)
			{
				if(box.Nickname == name)
				{
					return true;
				}
			}
		
			return false;
		}

		public void SetupNewDropBoxMenuItems()
		{
			// Replaces the item at index 4. The submenu holds Empty Box at 0 and a separator at 1,
			// then the accounts from 2, so three accounts give submenu items 0 to 4. Accounts
			// already open in a box are disabled.
			contextMenu1.MenuItems.RemoveAt(NEW_BOX_MENU_INDEX);
			
			newDropBoxMenuItem						= new MenuItem();
			newDropBoxMenuItem.Text					= "Create New DropBox";

			int counter							= 0;
			MenuItem emptyMenuItem = new MenuItem("Empty Box");
			emptyMenuItem.Click += new System.EventHandler(this.emptyBoxMenuItem_Click);
			newDropBoxMenuItem.MenuItems.Add(counter++, emptyMenuItem);
			newDropBoxMenuItem.MenuItems.Add(counter++, new MenuItem("-"));
			
			MenuItem newItem					= new MenuItem();
			foreach(TangoDropBoxAccount account in this.AccountManager.Accounts)
			{
				newItem							= new MenuItem(account.Nickname);
				newItem.Click					+= new System.EventHandler(this.newDropBoxMenuItem_Click);
				newItem.Enabled					= !this.AccountInUse(account.Nickname);
				newDropBoxMenuItem.MenuItems.Add(counter++, newItem);
			}

			contextMenu1.MenuItems.Add(NEW_BOX_MENU_INDEX, newDropBoxMenuItem);
		}

		/// <summary>
		/// Specifies if the tray app should start automatically
		/// </summary>
		public void AutoStart(bool autoStart)
		{
			// Opens the machine-wide Run key for writing. The path is built from the Program Files
			// folder plus a fixed relative path, not from the running executable. A failed write,
			// a missing value on delete, or a failed open all leave the menu and dialog showing
			// autostart off.
			try
			{
				//Check if autostart registry entry exists
				using(RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
				{
					//Turn on autostart
					if(autoStart)
					{
						string tangoTrayPath	= Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
						tangoTrayPath			+= @"\Selnodor\Tango DropBox\TangoDropBox.exe";	
						try
						{
							rk.SetValue("Tango DropBox", tangoTrayPath);
							autostartMenuItem.Checked		= true;
							if(accountDialog != null)
							{
								accountDialog.SettingsView.AutoStart	= true;
							}
						}
						catch
						{
							autostartMenuItem.Checked		= false;
							if(accountDialog != null)
							{
								accountDialog.SettingsView.AutoStart	= false;
							}
						}
					}
					else
					{
						try
						{
							rk.DeleteValue("Tango DropBox");
							autostartMenuItem.Checked		= false;
							if(accountDialog != null)
							{
								accountDialog.SettingsView.AutoStart	= false;
							}
						}
						catch
						{
							autostartMenuItem.Checked		= false;
							if(accountDialog != null)
							{
								accountDialog.SettingsView.AutoStart	= false;
							}
						}
					}
				}

			}
			catch
			{
				autostartMenuItem.Checked	= false;
				if(accountDialog != null)
				{
					accountDialog.SettingsView.AutoStart	= false;
				}
			}
		}

		/// <summary>
		/// All the boxes will always be on top if on is true
		/// </summary>
		public void OnTop(bool onTop)
		{
			// Saves preferences at once, applies the setting to every box, then mirrors it into
			// the menu and, if open, the dialog.
			preferencesManager.Preferences.StayOnTop	= onTop;
			preferencesManager.Save();
			foreach(TangoDropBox box in _boxes)
			{
				box.TopMost = onTop;
			}
			onTopMenuItem.Checked						= onTop;
			if(accountDialog != null)
			{
				accountDialog.SettingsView.OnTop		= onTop;
			}
		}

		public void LockPositions(bool locked)
		{
			// Stores and saves only the flag, then mirrors it into the menu and dialog.
			preferencesManager.Preferences.LockPosition	= locked;
			preferencesManager.Save();
			lockPositionMenuItem.Checked				= locked;
			if(accountDialog != null)
			{
				accountDialog.SettingsView.LockPostions	= locked;
			}
		}

		public void Sound(bool on)
		{
			// Keeps the On/Off radio checks, the dialog, TangoSounds and the preference in step.
			// The preference is written to disk later, by ClosingCleanup.
			this.soundOnMenuItem.Checked	= on;
			this.soundOffMenuItem.Checked	= !on;
			if(this.accountDialog != null)
			{
				this.accountDialog.SettingsView.Sound	= on;
			}
			this.sounds.On	= on;
			preferencesManager.Preferences.Sound = on;
		   
		}

		public TangoDropBoxPreferencesManager PreferencesManager
		{
			get
			{
				return preferencesManager;
			}
			set
			{
			}
		}

		public TangoSounds Sounds
		{
			get
			{
				return sounds;
			}
		}

		public void ExportAccounts()
		{
			OpenFileDialog ofd	= new OpenFileDialog();
			ofd.Filter			= "DropBox Files (*.dropbox)|*.dropbox";
			ofd.ShowDialog();
		}

		public bool ImportAccounts(string path, out string firstAccount)
		{
			// Puts the account manager in import mode with the path before Load. firstAccount
			// comes from Load, and an open dialog reloads its list on success.
			accountManager.Import	= true;
			accountManager.ImportPath	= path;
			if(accountManager.Load(out firstAccount))
			{
				if(accountDialog != null)
				{
					accountDialog.LoadAccounts();
				}
				return true;
			}
			return false;
		}

		public static DropBoxAdLoader AdLoader
		{
			get
			{
				return adLoader;
			}
		}

		public bool Purchase()
		{
			// Switches to Pro only when the purchase call succeeds and activation is confirmed
			// afterwards. Otherwise it returns false and changes nothing.
			if(esellerateModule.Purchase())
			{
				if(esellerateModule.Activated())
				{
					Registrar.IsPro		= true;
					Registrar.SerialNumber	= esellerateModule.SerialNumber;
					if(accountDialog != null)
					{
						accountDialog.SetActive();
					}
					upgradeMenuItem.Visible	= false;
					menuItem6.Visible		= false;
					return true;
				}
			}
			return false;
		}

		public void ShowUpgradeDialog()
		{
			PurchaseProDialog dialog	= new PurchaseProDialog();
			// Only OK starts a purchase, and the purchase result is not used here.
			if(DialogResult.OK == dialog.ShowDialog())
			{
				Purchase();
			}
		}

		private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
		{
			// Runs the same save as form closing, so box and manager state is written when the
			// Windows session ends.
			ClosingCleanup();
		}

		private void upgradeMenuItem_Click(object sender, EventArgs e)
		{
			Purchase();
		}

		private void _registerMenuItem_Click(object sender, EventArgs e)
		{
			ManualRegister();
		}

		public void ManualRegister()
		{
			RegisterWindow rw	= new RegisterWindow();
			if(rw.ShowDialog() == DialogResult.OK)
			{
				// The module decides whether the entered serial number is valid. Success switches
				// to Pro, hides the purchase items and confirms with a dialog, while a rejected
				// number shows nothing.
				if(esellerateModule.ManualSerialNumber( rw.SerialNumber ))
				{
					Registrar.IsPro	= true;
					upgradeMenuItem.Visible	= false;
					menuItem6.Visible		= false;
					_registerMenuItem.Visible = false;
					Registrar.SerialNumber = esellerateModule.SerialNumber;
					TangoGenericDialog d = new TangoGenericDialog(null, false);
					d.TitleText = "Activation Successful!";
					d.LabelText = "Tango DropBox Pro has been successfully activated.";
					d.ShowDialog();
				}
			}
		}

		private void emptyBoxMenuItem_Click(object sender, EventArgs e)
		{
			// Follows the same one-box rule as the account items, because AddBox() itself does no
			// licence check.
			if (Registrar.IsPro == true)
			{
				AddBox();
			}
			else
			{
				if (this._boxes.Count == 0)
				{
					AddBox();
				}
				else
				{
					ShowUpgradeDialog();
				}
			}
		}
	}
}
