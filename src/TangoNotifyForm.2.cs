/*
 * Runs a tray-icon application from a minimised host form that owns the notify icon and its
 * context menu, opens drop box windows and keeps them in _boxes until each box's Closed event
 * removes it. The constructor builds the cache, preferences, account and proxy managers and reads
 * the autostart flag from the registry. Load then loops until registration succeeds, copies saved
 * preferences onto the menu and reopens the boxes named in the cache. Menu handlers change
 * preferences and push them to every open box. Closing or session end writes box nicknames and
 * positions back and saves all three managers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Main UI class
	/// </summary>
	public partial class TangoNotifyForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Position of the create-box item in contextMenu1; SetupNewDropBoxMenuItems removes and
		/// reinserts that item here, so it must match the Index of 0 given in InitializeComponent.
		/// </summary>
		private const int NEW_BOX_MENU_INDEX = 0;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Static, so one loader is shared through the AdLoader property by all code that uses it.
		/// </summary>
		private static DropBoxAdLoader adLoader = new DropBoxAdLoader();

		/// <summary>
		/// Contextmenu for the tray icon
		/// </summary>
		private System.Windows.Forms.ContextMenu contextMenu1;
		
		/// <summary>
		/// "Exit" menu item
		/// </summary>
		private System.Windows.Forms.MenuItem exitMenuItem;
		
		/// <summary>
		/// "Manage Accounts" menu item
		/// </summary>
		private System.Windows.Forms.MenuItem manageMenuItem;
		
		/// <summary>
		/// Menuitem to hide all DropBox windows at once
		/// </summary>
		private System.Windows.Forms.MenuItem hideAllMenuItem;
		
		/// <summary>
		/// Visible only while boxes are hidden; it and hideAllMenuItem are swapped together so just
		/// one of the two shows at a time.
		/// </summary>
		private System.Windows.Forms.MenuItem showAllMenuItem;
		
		/// <summary>
		/// Keep all drop windows on top
		/// </summary>
		private System.Windows.Forms.MenuItem onTopMenuItem;
		
		/// <summary>
		/// Menuitem to bring up the "About" dialog 
		/// </summary>
		private System.Windows.Forms.MenuItem aboutMenuItem;
		
		/// <summary>
		/// "Create New DropBox" menu item
		/// </summary>
		private System.Windows.Forms.MenuItem newDropBoxMenuItem;
		
		/// <summary>
		/// "Lock Position" menuitem to keep boxes in a stackerd alignment
		/// </summary>
		private System.Windows.Forms.MenuItem lockPositionMenuItem;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem soundMenuItem;
		private System.Windows.Forms.MenuItem soundOnMenuItem;
		private System.Windows.Forms.MenuItem soundOffMenuItem;
		private System.Windows.Forms.MenuItem autostartMenuItem;

		
		//The tray icon
		private NotifyIcon _trayIcon = new NotifyIcon();
		
		//Holds the currently active DropBoxes
		private ArrayList _boxes = new ArrayList();
	
		/// <summary>
		/// Read by _trayIcon_Click, which shows the boxes only when this holds the left button.
		/// </summary>
		private MouseButtons _mouseButton;
		private System.Drawing.Point _mousePoint;

		TangoDropBoxAccountManager					accountManager;
		TangoDropBoxPreferencesManager				preferencesManager;
		TangoDropBoxCacheManager					cacheManager;
		TangoProxyManager							proxyManager;
	
		/// <summary>
		/// The one open accounts dialog, or null when none is open; ManageAccounts reuses it and
		/// accountDialog_Closed resets it.
		/// </summary>
		private TangoAccountDialog accountDialog;
		private TangoSounds sounds = new TangoSounds();
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.newDropBoxMenuItem = new System.Windows.Forms.MenuItem();
			this.manageMenuItem = new System.Windows.Forms.MenuItem();
			this.hideAllMenuItem = new System.Windows.Forms.MenuItem();
			this.showAllMenuItem = new System.Windows.Forms.MenuItem();
			this.onTopMenuItem = new System.Windows.Forms.MenuItem();
			this.lockPositionMenuItem = new System.Windows.Forms.MenuItem();
			this.soundMenuItem = new System.Windows.Forms.MenuItem();
			this.soundOnMenuItem = new System.Windows.Forms.MenuItem();
			this.soundOffMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.aboutMenuItem = new System.Windows.Forms.MenuItem();
			this.exitMenuItem = new System.Windows.Forms.MenuItem();
			this.autostartMenuItem = new System.Windows.Forms.MenuItem();
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.newDropBoxMenuItem,
																						 this.manageMenuItem,
																						 this.hideAllMenuItem,
																						 this.showAllMenuItem,
																						 this.onTopMenuItem,
																						 this.lockPositionMenuItem,
																						 this.soundMenuItem,
																						 this.autostartMenuItem,
																						 this.menuItem1,
																						 this.aboutMenuItem,
																						 this.exitMenuItem});
			// 
			// newDropBoxMenuItem
			// 
			this.newDropBoxMenuItem.Index = 0;
			this.newDropBoxMenuItem.Text = "Create New DropBox";
			this.newDropBoxMenuItem.Click += new System.EventHandler(this.newDropBoxMenuItem_Click);
			// 
			// manageMenuItem
			// 
			this.manageMenuItem.Index = 1;
			this.manageMenuItem.Text = "Manage Accounts/Preferences";
			this.manageMenuItem.Click += new System.EventHandler(this.manageMenuItem_Click);
			// 
			// hideAllMenuItem
			// 
			this.hideAllMenuItem.Index = 2;
			this.hideAllMenuItem.Text = "Hide All Boxes";
			this.hideAllMenuItem.Click += new System.EventHandler(this.hideAllMenuItem_Click);
			// 
			// showAllMenuItem
			// 
			this.showAllMenuItem.Index = 3;
			this.showAllMenuItem.Text = "Show All Boxes";
			this.showAllMenuItem.Visible = false;
			this.showAllMenuItem.Click += new System.EventHandler(this.showAllMenuItem_Click);
			// 
			// onTopMenuItem
			// 
			this.onTopMenuItem.Checked = true;
			this.onTopMenuItem.Index = 4;
			this.onTopMenuItem.Text = "Stay On Top";
			this.onTopMenuItem.Click += new System.EventHandler(this.onTopMenuItem_Click);
			// 
			// lockPositionMenuItem
			// 
			this.lockPositionMenuItem.Index = 5;
			this.lockPositionMenuItem.Text = "Lock Position";
			this.lockPositionMenuItem.Click += new System.EventHandler(this.lockPositionMenuItem_Click);
			// 
			// soundMenuItem
			// 
			this.soundMenuItem.Index = 6;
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
			this.menuItem1.Index = 8;
			this.menuItem1.Text = "-";
			// 
			// aboutMenuItem
			// 
			this.aboutMenuItem.Index = 9;
			this.aboutMenuItem.Text = "About Tango DropBox";
			this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
			// 
			// exitMenuItem
			// 
			this.exitMenuItem.Index = 10;
			this.exitMenuItem.Text = "Exit";
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			// 
			// autostartMenuItem
			// 
			this.autostartMenuItem.Index = 7;
			this.autostartMenuItem.Text = "Autostart";
			this.autostartMenuItem.Click += new System.EventHandler(this.autostartMenuItem_Click);
			// 
			// TangoNotifyForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(150, 8);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "TangoNotifyForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TransparencyKey = System.Drawing.Color.WhiteSmoke;
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;

		}
		#endregion

		
		[STAThread]
		static void Main() 
		{
			Process me = Process.GetCurrentProcess();
			// The returned list includes this process, so a length above one means another
			// instance with the same name is running.
			Process[] myproc = Process.GetProcessesByName(me.ProcessName);
			
			if(myproc.Length > 1)
			{
				try
				{
					Process[] procs = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
					foreach (Process p in procs)
					{
						// The first other instance found is brought to the front, a message is
						// shown and the process exits with code 0; an exception instead goes to
						// the catch, and Main then returns without starting a form.
						if (p.Id != Process.GetCurrentProcess().Id)
						{
							// The window handle is turned into text and parsed as a uint for the
							// helper.
							WindowsHelper.ActivateWindowByHandle(uint.Parse(p.MainWindowHandle.ToString()));
							TangoGenericErrorDialog dialog = new TangoGenericErrorDialog(null);
							dialog.TitleText = "Multiple Application Error";
							dialog.LabelText = "Tango DropBox is already running.  Look for the DropBox icon in the notification area next to the clock.";
							dialog.ShowDialog();
							Environment.Exit(0);
						}
					}
				}
				
				catch (Exception e)
				{  
					Console.WriteLine(e.ToString());
				}
			}
			
			else
			{
				// Blocks until the host form closes.
				Application.Run(new TangoNotifyForm());
			}
		}
		
		
		
		public TangoNotifyForm()
		{
			InitializeComponent();
			// The host form stays minimised with a tiny client area and a background equal to its
			// TransparencyKey, so the tray icon and the box windows are what the user works with.
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;

			cacheManager = new TangoDropBoxCacheManager();
			preferencesManager = new TangoDropBoxPreferencesManager();
			accountManager = new TangoDropBoxAccountManager(this);
			// Needs the preferences, so preferencesManager has to be created before this line.
			proxyManager = new TangoProxyManager(preferencesManager.Preferences);
			
			// Loads the embedded icon resource found beside this type, then the next line rebuilds
			// it at 16x16 for the tray.
			_trayIcon.Icon = new Icon(this.GetType(), "DropboxArrow16.ico");
			_trayIcon.Icon = new Icon(_trayIcon.Icon, 16, 16);
			_trayIcon.Click += new EventHandler(_trayIcon_Click);
			_trayIcon.MouseDown += new MouseEventHandler(_trayIcon_MouseDown);
			_trayIcon.ContextMenu = contextMenu1;
			_trayIcon.Text = "Tango DropBox";

			this.Load += new System.EventHandler(TangoNotifyForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(TangoNotifyForm_Closing);
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// Runs the same cleanup as Closing, so cache, accounts and preferences are also saved
			// when the Windows session ends.
			Microsoft.Win32.SystemEvents.SessionEnding +=new Microsoft.Win32.SessionEndingEventHandler(SystemEvents_SessionEnding);
			
			//Check for autostart flag
			try
			{
				// Opened read-only; a missing key makes GetValue throw on null, and that or any
				// registry error falls to the catch, leaving autostart unchecked.
				Microsoft.Win32.RegistryKey regKey = 
					Microsoft.Win32.Registry.LocalMachine.OpenSubKey
					("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
				
				string dbValue = regKey.GetValue("Tango DropBox") as string;
				
				// An absent or empty value counts as autostart off.
				if (dbValue == null || dbValue.Length==0)
				{
					this.autostartMenuItem.Checked = false;
				}
				else
				{
					this.autostartMenuItem.Checked = true;
				}
				
				regKey.Close();
			}
			catch
			{
				this.autostartMenuItem.Checked = false;
			}
		}
		
		
		
		/// <summary>
		/// Initializes and displays a new DropBox
		/// </summary>
		private void AddBox()
		{
			// Opens a box with no account; its stay-on-top state comes from the saved preference.
			TangoDropBox box = new TangoDropBox(this);
			box.Show();
			box.Closed += new EventHandler(box_Closed);
			box.TopMost = preferencesManager.Preferences.StayOnTop;
			_boxes.Add(box);
		}
		
		
		/// <summary>
		/// Opens a box bound to the named account and returns it, or shows an error dialog and
		/// returns null when construction, SetAccount or Show throws, so callers must check for
		/// null.
		/// </summary>
		private TangoDropBox AddBox(string accountName)
		{
			TangoDropBox box;
			
			try
			{
				box = new TangoDropBox(this);
				box.Closed += new EventHandler(box_Closed);
				
				// Takes stay-on-top from the menu check; Load and onTopMenuItem_Click keep that
				// check equal to the saved preference.
				box.TopMost = onTopMenuItem.Checked;
				box.SetAccount(accountName);
				box.Show();
				
				// Added only after SetAccount and Show succeed, so a failed box never enters
				// _boxes.
				_boxes.Add(box);
				return box;
			}
			catch (Exception)
			{
				TangoGenericErrorDialog dialog = new TangoGenericErrorDialog(null);
				dialog.TitleText = "Add Box Error";
				dialog.LabelText = "There was an error loading the " + accountName + " DropBox.";
				dialog.ShowDialog();
				return null;
			}
		}
		
		private void box_Closed(object sender, EventArgs e)
		{
			// Keeps _boxes limited to open boxes; ArrayList.Remove does nothing when sender is not
			// in the list.
			_boxes.Remove(sender);
		}

		private void TangoNotifyForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ClosingCleanup();
		}		

		/// <summary>
		/// Rebuilds the cached name list from scratch so it names just the boxes open now, in
		/// _boxes order; boxes without an account are not recorded and will not be reopened. Each
		/// account also takes its box's current Location before the managers save.
		/// </summary>
		private void ClosingCleanup()
		{
			this._trayIcon.Visible = false;
			
			cacheManager.Cache.BoxNames.Clear();

			foreach (TangoDropBox box in _boxes)
			{
				if (box.Account != null)
				{
					cacheManager.Cache.BoxNames.Add(box.Account.Nickname);
					box.Account.Location = box.Location;
				}
			}

			cacheManager.Save();
			accountManager.Save();
			preferencesManager.Save();
		}
		
		#region Tray Icon Stuff

		
		private void _trayIcon_Click(object sender, System.EventArgs e)
		{
			// Both sides are cast to int so the enum values are compared as numbers.
			if ((int)MouseButtons.Left == (int)this._mouseButton)
			{
				//On Left button mouse click over tray icon, show all DropBoxes
				ShowAllBoxes();
			}
		}


		private void TangoNotifyForm_Load(object sender, System.EventArgs e)
		{
			// Each OK passes the entered code to Registrar.Register and tests again; cancelling
			// closes the host form and returns before the tray icon is shown or any box opens.
			while(!Registrar.IsRegistered())
			{
				RegisterWindow dlg = new RegisterWindow();
				
				if(dlg.ShowDialog()==DialogResult.OK)
				{
					Registrar.Register(dlg.RegCode);
				}
				else
				{
					this.Close();
					return;
				}
			}

			_trayIcon.Visible = true;
			onTopMenuItem.Checked = preferencesManager.Preferences.StayOnTop;
			lockPositionMenuItem.Checked = preferencesManager.Preferences.LockPosition;
			// PerformClick goes through the same handlers as a user click, and each handler acts
			// only when its item is not already checked.
			if(preferencesManager.Preferences.Sound)
			{
				soundOnMenuItem.PerformClick();
			}
			else
			{
				soundOffMenuItem.PerformClick();
			}

			
			// Reopens one box per cached nickname and restores its position; an empty cache opens
			// a single account-less box instead, and a box that fails to load is skipped.
			if (cacheManager.Cache.BoxNames.Count > 0)
			{
				foreach (string boxName in cacheManager.Cache.BoxNames)
				{
					TangoDropBox tangoBox = AddBox(boxName);
					if (tangoBox != null)
					{
						tangoBox.SetLocation();
					}
				}
			}
			else
			{
				AddBox();
			}
 		}
		
		/// <summary>
		/// Opens/Toggles on the Manage Accounts dialog
		/// </summary>
		public void ManageAccounts()
		{
			if(this.accountDialog==null)
			{
				this.accountDialog = new TangoAccountDialog(this);
				this.accountDialog.SizeTrackBar.Value = preferencesManager.Preferences.Size;
				// Opacity is kept as a fraction and scaled to the track bar's whole numbers, e.g.
				// 0.95 becomes 95.
				this.accountDialog.OpacityTrackBar.Value = Convert.ToInt32(preferencesManager.Preferences.Opacity * 100);
				this.accountDialog.Show();
				// The Closed handler disposes the dialog and resets the field, so the next call
				// builds a new one.
				this.accountDialog.Closed +=new EventHandler(accountDialog_Closed);
			}
			else
			{
				accountDialog.Activate();
			}
		}
		
		/// <summary>
		/// Sets the opened Manage Accounts dialog to null so it can be disposed
		/// </summary>
		private void accountDialog_Closed(object sender, EventArgs e)
		{
			// Disposing before nulling the field releases the closed dialog's resources.
			this.accountDialog.Dispose();
			this.accountDialog = null;
		}
		
		private void exitMenuItem_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		#endregion
		
		private void manageMenuItem_Click(object sender, System.EventArgs e)
		{
			ManageAccounts();
		}
		
		/// <summary>
		/// Hides all DropBoxes
		/// </summary>
		private void hideAllMenuItem_Click(object sender, System.EventArgs e)
		{
			this.hideAllMenuItem.Visible = false;
			this.showAllMenuItem.Visible = true;
			
			// Each box hides itself; the boxes stay in _boxes so ShowAllBoxes can bring them back.
			foreach (TangoDropBox box in _boxes)
			{
				box.Disappear();
			}
		}
		
		/// <summary>
		/// Restores the screen to show all currently opened DropBoxes
		/// </summary>
		private void ShowAllBoxes()
		{
			this.hideAllMenuItem.Visible = true;
			this.showAllMenuItem.Visible = false;
			
			foreach (TangoDropBox box in _boxes)
			{
				box.Reappear();
			}
		}
		
		/// <summary>
		/// Simple wrapper method to call ShowAllBoxes
		/// </summary>
		private void showAllMenuItem_Click(object sender, System.EventArgs e)
		{
			ShowAllBoxes();
		}
		
		private void onTopMenuItem_Click(object sender, System.EventArgs e)
		{
			//Toggle the 'Stay On Top' state
			this.onTopMenuItem.Checked = !this.onTopMenuItem.Checked;
			// The setting is saved in preferences and applied to every open box, so boxes opened
			// later match it.
			this.preferencesManager.Preferences.StayOnTop = this.onTopMenuItem.Checked;
			
			//Set status on all visible DropBoxes
			foreach (TangoDropBox box in _boxes)
			{
				box.TopMost = this.onTopMenuItem.Checked;
			}
		}
		
		/// <summary>
		/// Exposes the DropBox size to the core DropBoxes.  On any change in size, all
		/// child boxes redraw themselves.
		/// </summary>
		public int BoxSize
		{
			get { return preferencesManager.Preferences.Size; }
			set
			{
				preferencesManager.Preferences.Size = value;
				
				foreach (TangoDropBox box in _boxes)
				{
					// Every open box redraws itself at the new size.
					box.Redraw();
				}
			}
		}
		
		/// <summary>
		/// Exposes the DropBox opacity to the core DropBoxes.  On any change in opacity, all
		/// child boxes redraw themselves.
		/// </summary>
		public double BoxOpacity
		{
			get { return preferencesManager.Preferences.Opacity; }
			set
			{
				preferencesManager.Preferences.Opacity = value;
				foreach (TangoDropBox box in _boxes)
				{
					// Opacity is set on each box directly before it redraws.
					box.Opacity = value;
					box.Redraw();
				}
			}
		}

		public TangoDropBoxAccountManager AccountManager
		{
			get { return accountManager; }
		}

		public TangoProxyManager ProxyManager
		{
			get { return proxyManager; }
		}

		/// <summary>
		/// Returns Transfering of the first box whose Nickname matches, or false when none matches.
		/// </summary>
		public bool AccountTransfering(string name)
		{
			foreach (TangoDropBox box in _boxes)
			{
				if(box.Nickname==name)
				{
					return box.Transfering;
				}
			}
			return false;
		}
		
		public bool AccountInUse(string name)
		{
			// A nickname counts as in use when any open box has it.
			foreach (TangoDropBox box in _boxes)
			{
				if (box.Nickname == name)
				{
					return true;
				}
			}
			return false;
		}


		public void SetupNewDropBoxMenuItems()
		{
			// Rebuilt on each popup: the old item is removed and a new one holding a submenu entry
			// per account is put back at the same index, so the list follows the current accounts.
			this.contextMenu1.MenuItems.RemoveAt(NEW_BOX_MENU_INDEX);
			this.newDropBoxMenuItem = new MenuItem();
			this.newDropBoxMenuItem.Text = "Create New DropBox";
			
			int i=0;
			foreach (TangoDropBoxAccount acct in this.AccountManager.Accounts)
			{
				MenuItem item = new MenuItem(acct.Nickname);
				item.Click += new EventHandler(this.newDropBoxMenuItem_Click);
				// Accounts already open in a box are greyed out in the submenu.
				item.Enabled = !AccountInUse(acct.Nickname);
				this.newDropBoxMenuItem.MenuItems.Add(i++, item);
			}
			
			this.contextMenu1.MenuItems.Add(NEW_BOX_MENU_INDEX, this.newDropBoxMenuItem);
		}

		
		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			SetupNewDropBoxMenuItems();
		}
		
		private void newDropBoxMenuItem_Click(object sender, System.EventArgs e)
		{
			// The submenu entries are built with the account nickname as their text, so Text is
			// the account to open.
			AddBox(((MenuItem)sender).Text);
		}

		private void aboutMenuItem_Click(object sender, System.EventArgs e)
		{
			TangoAboutBox aboutBox = new TangoAboutBox();
			// Shown without an owner and not kept, so each click opens another about box.
			aboutBox.Show();
		}
		
		private void lockPositionMenuItem_Click(object sender, System.EventArgs e)
		{
			this.lockPositionMenuItem.Checked = !this.lockPositionMenuItem.Checked;
			// Only the preference changes here; nothing in this form applies it to open boxes.
			preferencesManager.Preferences.LockPosition = lockPositionMenuItem.Checked;
		}

		private void soundOnMenuItem_Click(object sender, System.EventArgs e)
		{
			// Acting only when unchecked keeps the two radio items, sounds.On and the preference
			// consistent when an item is clicked again.
			if(!this.soundOnMenuItem.Checked)
			{
				this.soundOnMenuItem.Checked = true;
				this.sounds.On = true;
				this.preferencesManager.Preferences.Sound = true;
				this.soundOffMenuItem.Checked = false;
			}
		}


		private void soundOffMenuItem_Click(object sender, System.EventArgs e)
		{
			if(!this.soundOffMenuItem.Checked)
			{
				this.soundOffMenuItem.Checked = true;
				this.sounds.On = false;
				this.preferencesManager.Preferences.Sound = false;
				this.soundOnMenuItem.Checked = false;
			}
		}

		private void autostartMenuItem_Click(object sender, System.EventArgs e)
		{
			// The Run key under HKLM is opened for writing; without the right to, nothing changes.
			// The check mark flips before the write, and goes back when the write fails.
			Microsoft.Win32.RegistryKey regKey;
			try
			{
				regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey
					("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
			}
			catch
			{
				return;
			}

			this.autostartMenuItem.Checked = !this.autostartMenuItem.Checked;
			
			if(this.autostartMenuItem.Checked)
			{
				// The autostart path is the Program Files folder plus a fixed subpath to the
				// executable.
				string myDocPath = 
					System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

				myDocPath += "\\Selnodor\\Tango DropBox\\TangoDropBox.exe";

				try
				{
					regKey.SetValue("Tango DropBox", myDocPath);
				}
				catch
				{
					this.autostartMenuItem.Checked = false;
				}
			}
			else
			{
				try
				{
					// Errors on delete are ignored, so the check mark stays cleared either way.
					regKey.DeleteValue("Tango DropBox");
				}
				catch
				{ }
			}
			
			regKey.Close();
		}

		public TangoDropBoxPreferencesManager PreferencesManager
		{
			get {return preferencesManager;}
			set {}
		}

		public static DropBoxAdLoader AdLoader
		{
			get {return TangoNotifyForm.adLoader;}
		}

		public TangoSounds Sounds
		{
			get {return this.sounds;}
		}

		private void SystemEvents_SessionEnding(object sender, Microsoft.Win32.SessionEndingEventArgs e)
		{
			// Same save path as closing the form.
			ClosingCleanup();
		}
	}
}
