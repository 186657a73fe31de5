/*
 * A borderless, always-on-top desktop drop target. Files dropped on it are uploaded over FTP to
 * the chosen account, while files whose path contains ".dropbox" are imported as accounts instead.
 * The visible box is drawn by two owned per-pixel-alpha forms, the box image and a lock overlay,
 * which this transparent form keeps placed above its account and progress labels and moves with
 * itself. A right-click menu, rebuilt on every popup, chooses the account, color, transfer mode,
 * type, resume behaviour and timeout. SetAccount loads an account's saved settings by clicking the
 * matching menu items, and the handlers write those choices back to the account and the FTP
 * helper.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	public class TangoDropBox : Form
	{
		/// <summary>
		/// Used with SendMessage below: releasing the mouse capture and then posting a non-client
		/// press lets the system take over and drag the window.
		/// </summary>
		[DllImport("user32.dll")]   
		public static extern bool ReleaseCapture();
		[DllImport("user32.dll")]   
		public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
		/// <summary>
		/// Passing -1 for both sizes asks the system to trim the process working set; see
		/// SetProcessWorkingSetSize() below.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		private static extern int SetProcessWorkingSetSize(IntPtr hProcess, int dwMinimumWorkingSetSize, int dwMaximumWorkingSetSize);
		/// <summary>
		/// A non-client left-button-down message whose hit-test value is HTCAPTION makes the system
		/// treat the press as a grab on the title bar, which starts a window move.
		/// </summary>
		public const int WM_NCLBUTTONDOWN=0xA1;
		public const int HTCAPTION=0x02;
		/// <summary>
		/// Vertical gap in pixels that SetBoxLocation leaves between the bottom of the box image
		/// and the progress label.
		/// </summary>
		private const int BOX_LABEL_BUFFER=5;
		private const int BOX_X=15;
		private const int BOX_Y=0;
		/// <summary>
		/// Client coordinates of the account label inside this transparent form.
		/// </summary>
		private const int ACCOUNT_LABEL_X=8;
		private const int ACCOUNT_LABEL_Y=116;
		/// <summary>
		/// Base position of the progress label. The constructor adds the account label's height
		/// minus 2 to the Y value, so the progress label sits just under the account label.
		/// </summary>
		private const int PROGRESS_LABEL_X=8;
		private const int PROGRESS_LABEL_Y=114;
		/// <summary>
		/// Position in contextMenu1 where SetupAccountMenuItems removes and reinserts the account
		/// submenu. It must stay equal to the Index given to _changeAccountMenuItem in
		/// InitializeComponent, which is 6.
		/// </summary>
		private const int ACCOUNT_MENU_INDEX=6;
		private const float LOCK_WIDTH=38f;
		private const float LOCK_HEIGHT=50f;

		private MenuItem aboutMenuItem;
		private MenuItem tryTangoMenuItem;
		private MenuItem menuItem4;
		private MenuItem autoSetupMenuItem;
		private MenuItem resumeMenuItem;
		private MenuItem overwriteMenuItem;
		private MenuItem askMenuItem;
		private MenuItem transferResumeMenuItem;
		private MenuItem _changeAccountMenuItem;
		private MenuItem emptyBoxMenuItem;
		private MenuItem orangeMenuItem;
		private MenuItem hotPinkMenuItem;
		private MenuItem blackMenuItem;
		private MenuItem blueStripesMenuItem;
		private MenuItem limeMenuItem;
		private MenuItem limeStripesMenuItem;
		private MenuItem orangeStripesMenuItem;
		private MenuItem purpleStripesMenuItem;
		private MenuItem redStripesMenuItem;
		private MenuItem royalBlueMenuItem;
		private MenuItem tieDyedMenuItem;
		private MenuItem turquoisMenuItem;
		private MenuItem americanFlagMenuItem;
		private MenuItem whiteMenuItem;
		private MenuItem menuItem3;
		private MenuItem metallicBlueMenuItem;
		private MenuItem menuItem5;
		private MenuItem upgradeMenuItem;
		private MenuItem _connectionTimeoutMenu;
		private MenuItem _connectionTimeout30secs;
		private MenuItem _connectionTimeout1min;
		private MenuItem _connectionTimeout5min;
		private MenuItem _connectionTimeout10min;
		private MenuItem _connectionTimeout20min;
		private MenuItem _connectionTimeout30min;
		private MenuItem menuItem7;
		private MenuItem _connectionTimeoutInfinite;
		private MenuItem _registerMenuItem;
		/// <summary>
		/// Unscaled image currently shown, either _closed or _open. The Picture setter scales it
		/// again on every assignment.
		/// </summary>
		private Bitmap _picture;
		protected bool _main=false;
		private MenuItem transferModeMenuItem;
		private MenuItem transferTypeMenuItem;
		private MenuItem activeMenuItem;
		private MenuItem passiveMenuItem;
		private MenuItem autoMenuItem;
		private MenuItem binaryMenuItem;
		private MenuItem asciiMenuItem;
		private MenuItem randomColorMenuItem;
		private MenuItem menuItem1;
		private MenuItem _manageMenuItem;
		private MenuItem cancelMenuItem;
		private MenuItem cancelSeparator;
		private MenuItem blueColorMenuItem;
		private ContextMenu contextMenu1;
		private MenuItem _closeMenuItem;
		private MenuItem menuItem2;
		/// <summary>
		/// Lid-closed and lid-open images for the current color. Color() reloads both from embedded
		/// resources, and the drag handlers switch between them.
		/// </summary>
		private Bitmap _closed;
		private Bitmap _open;
		private MenuItem colorMenuItem;
		private MenuItem neutralColorMenuItem;
		private MenuItem greenColorMenuItem;
		private MenuItem redColorMenuItem;
		private MenuItem yellowColorMenuItem;
		private MenuItem purpleColorMenuItem;
		private MenuItem _accountMenuItem;
		private MouseButtons _mouseButton;
		/// <summary>
		/// Two owned layered windows: _boxForm draws the box, and _lockForm draws the lock overlay
		/// at the same location. Both route their mouse and drag events to this form's handlers.
		/// </summary>
		private PerPixelAlphaForm _boxForm;
		private PerPixelAlphaForm _lockForm;
		/// <summary>
		/// FTP helper that receives the account, timeout, passive flag and resume action from this
		/// form and performs the uploads.
		/// </summary>
		private TangoDropBoxFtp _ftp;
		/// <summary>
		/// Client point where the last mouse press happened. MouseMove measures the drag threshold
		/// from it.
		/// </summary>
		private Point _mousePoint;
		private TangoNotifyForm mainForm;
		/// <summary>
		/// True once SetAccount has succeeded. Until then, DragEnter refuses drops, and DragDrop
		/// imports account files but uploads nothing.
		/// </summary>
		private bool accountSet=false;
		private TangoDropBoxAccount acct=null;
		/// <summary>
		/// Set by the cancel menu item. The upload loop in DragDrop checks it before each file and
		/// stops.
		/// </summary>
		private bool _stopped;
		private AccountLabel _accountLabel=new AccountLabel();
		private ProgressLabel _progressLabel=new ProgressLabel();
		/// <summary>
		/// Most recent random color indices, used by RandomColor to avoid repeats. The queue is
		/// capped at NUMBER_OF_COLORS/2 entries by dequeuing in RandomColor, not by its capacity.
		/// </summary>
		private Queue lastColors;
		private Bitmap lockBitmap;
		/// <summary>
		/// Whether the account is marked secure. Reappear uses it to decide whether the lock
		/// overlay is shown again.
		/// </summary>
		private bool locked;
  /// <summary>
  /// Range of indices for RandomColor. 21 covers cases 0 to 20, and the constructor lowers it to 8
  /// in the agile build, where only the first eight colors stay visible.
  /// </summary>
  private int NUMBER_OF_COLORS = 21;

  #region DllImports
  [DllImport("user32.dll")]   
  public static extern int SetWindowLong(IntPtr window, int index, int value);
  [DllImport("user32.dll")]
  public static extern int GetWindowLong(IntPtr window, int index);
  /// <summary>
  /// GWL_EXSTYLE selects the extended style word. WS_EX_TOOLWINDOW keeps the window off the taskbar
  /// and out of Alt+Tab.
  /// </summary>
  private const int GWL_EXSTYLE = -20;
  private const int WS_EX_TOOLWINDOW = 0x80;
  private const int WS_EX_APPWINDOW = 0x40000;
		#endregion

		#region Component stuff
		/// <summary>
		/// Builds the context menu. The transfer mode, type and resume submenus start hidden and
		/// are shown by SetAccount. The Blue, Green, Red, Yellow and Purple items get their Click
		/// handlers in the constructor. The form's BackColor equals its TransparencyKey, so the
		/// form itself is invisible and only its labels show.
		/// </summary>
		private void InitializeComponent()
		{
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.upgradeMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.cancelMenuItem = new System.Windows.Forms.MenuItem();
			this.cancelSeparator = new System.Windows.Forms.MenuItem();
			this._manageMenuItem = new System.Windows.Forms.MenuItem();
			this._changeAccountMenuItem = new System.Windows.Forms.MenuItem();
			this.emptyBoxMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.colorMenuItem = new System.Windows.Forms.MenuItem();
			this.randomColorMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.neutralColorMenuItem = new System.Windows.Forms.MenuItem();
			this.americanFlagMenuItem = new System.Windows.Forms.MenuItem();
			this.blackMenuItem = new System.Windows.Forms.MenuItem();
			this.blueColorMenuItem = new System.Windows.Forms.MenuItem();
			this.blueStripesMenuItem = new System.Windows.Forms.MenuItem();
			this.greenColorMenuItem = new System.Windows.Forms.MenuItem();
			this.hotPinkMenuItem = new System.Windows.Forms.MenuItem();
			this.limeMenuItem = new System.Windows.Forms.MenuItem();
			this.limeStripesMenuItem = new System.Windows.Forms.MenuItem();
			this.metallicBlueMenuItem = new System.Windows.Forms.MenuItem();
			this.orangeMenuItem = new System.Windows.Forms.MenuItem();
			this.orangeStripesMenuItem = new System.Windows.Forms.MenuItem();
			this.purpleColorMenuItem = new System.Windows.Forms.MenuItem();
			this.purpleStripesMenuItem = new System.Windows.Forms.MenuItem();
			this.redColorMenuItem = new System.Windows.Forms.MenuItem();
			this.redStripesMenuItem = new System.Windows.Forms.MenuItem();
			this.royalBlueMenuItem = new System.Windows.Forms.MenuItem();
			this.tieDyedMenuItem = new System.Windows.Forms.MenuItem();
			this.turquoisMenuItem = new System.Windows.Forms.MenuItem();
			this.whiteMenuItem = new System.Windows.Forms.MenuItem();
			this.yellowColorMenuItem = new System.Windows.Forms.MenuItem();
			this.transferModeMenuItem = new System.Windows.Forms.MenuItem();
			this.activeMenuItem = new System.Windows.Forms.MenuItem();
			this.passiveMenuItem = new System.Windows.Forms.MenuItem();
			this.transferTypeMenuItem = new System.Windows.Forms.MenuItem();
			this.autoMenuItem = new System.Windows.Forms.MenuItem();
			this.asciiMenuItem = new System.Windows.Forms.MenuItem();
			this.binaryMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.autoSetupMenuItem = new System.Windows.Forms.MenuItem();
			this.transferResumeMenuItem = new System.Windows.Forms.MenuItem();
			this.resumeMenuItem = new System.Windows.Forms.MenuItem();
			this.overwriteMenuItem = new System.Windows.Forms.MenuItem();
			this.askMenuItem = new System.Windows.Forms.MenuItem();
			this._connectionTimeoutMenu = new System.Windows.Forms.MenuItem();
			this._connectionTimeout30secs = new System.Windows.Forms.MenuItem();
			this._connectionTimeout1min = new System.Windows.Forms.MenuItem();
			this._connectionTimeout5min = new System.Windows.Forms.MenuItem();
			this._connectionTimeout10min = new System.Windows.Forms.MenuItem();
			this._connectionTimeout20min = new System.Windows.Forms.MenuItem();
			this._connectionTimeout30min = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this._connectionTimeoutInfinite = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.tryTangoMenuItem = new System.Windows.Forms.MenuItem();
			this.aboutMenuItem = new System.Windows.Forms.MenuItem();
			this._closeMenuItem = new System.Windows.Forms.MenuItem();
			this._registerMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.upgradeMenuItem,
																						 this._registerMenuItem,
																						 this.menuItem5,
																						 this.cancelMenuItem,
																						 this.cancelSeparator,
																						 this._manageMenuItem,
																						 this._changeAccountMenuItem,
																						 this.emptyBoxMenuItem,
																						 this.menuItem3,
																						 this.colorMenuItem,
																						 this.transferModeMenuItem,
																						 this.transferTypeMenuItem,
																						 this.transferResumeMenuItem,
																						 this._connectionTimeoutMenu,
																						 this.menuItem2,
																						 this.tryTangoMenuItem,
																						 this.aboutMenuItem,
																						 this._closeMenuItem});
			// 
			// upgradeMenuItem
			// 
			this.upgradeMenuItem.Index = 0;
			this.upgradeMenuItem.Text = "Upgrade to Tango DropBox Pro";
			this.upgradeMenuItem.Click += new System.EventHandler(this.upgradeMenuItem_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.Text = "-";
			// 
			// cancelMenuItem
			// 
			this.cancelMenuItem.Index = 3;
			this.cancelMenuItem.Text = "Cancel Transfer";
			this.cancelMenuItem.Visible = false;
			this.cancelMenuItem.Click += new System.EventHandler(this.cancelMenuItem_Click);
			// 
			// cancelSeparator
			// 
			this.cancelSeparator.Index = 4;
			this.cancelSeparator.Text = "-";
			this.cancelSeparator.Visible = false;
			// 
			// _manageMenuItem
			// 
			this._manageMenuItem.Index = 5;
			this._manageMenuItem.Text = "Manage Accounts/Preferences";
			this._manageMenuItem.Click += new System.EventHandler(this._manageMenuItem_Click);
			// 
			// _changeAccountMenuItem
			// 
			this._changeAccountMenuItem.Index = 6;
			this._changeAccountMenuItem.Text = "Change This Account";
			// 
			// emptyBoxMenuItem
			// 
			this.emptyBoxMenuItem.Index = 7;
			this.emptyBoxMenuItem.Text = "Create Empty Box";
			this.emptyBoxMenuItem.Click += new System.EventHandler(this.emptyBoxMenuItem_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 8;
			this.menuItem3.Text = "-";
			// 
			// colorMenuItem
			// 
			this.colorMenuItem.Index = 9;
			this.colorMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.randomColorMenuItem,
																						  this.menuItem1,
																						  this.neutralColorMenuItem,
																						  this.americanFlagMenuItem,
																						  this.blackMenuItem,
																						  this.blueColorMenuItem,
																						  this.blueStripesMenuItem,
																						  this.greenColorMenuItem,
																						  this.hotPinkMenuItem,
																						  this.limeMenuItem,
																						  this.limeStripesMenuItem,
																						  this.metallicBlueMenuItem,
																						  this.orangeMenuItem,
																						  this.orangeStripesMenuItem,
																						  this.purpleColorMenuItem,
																						  this.purpleStripesMenuItem,
																						  this.redColorMenuItem,
																						  this.redStripesMenuItem,
																						  this.royalBlueMenuItem,
																						  this.tieDyedMenuItem,
																						  this.turquoisMenuItem,
																						  this.whiteMenuItem,
																						  this.yellowColorMenuItem});
			this.colorMenuItem.Text = "Color";
			// 
			// randomColorMenuItem
			// 
			this.randomColorMenuItem.Index = 0;
			this.randomColorMenuItem.Text = "Random";
			this.randomColorMenuItem.Click += new System.EventHandler(this.randomColorMenuItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// neutralColorMenuItem
			// 
			this.neutralColorMenuItem.Checked = true;
			this.neutralColorMenuItem.Index = 2;
			this.neutralColorMenuItem.RadioCheck = true;
			this.neutralColorMenuItem.Text = "Neutral";
			this.neutralColorMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// americanFlagMenuItem
			// 
			this.americanFlagMenuItem.Index = 3;
			this.americanFlagMenuItem.RadioCheck = true;
			this.americanFlagMenuItem.Text = "American Flag";
			this.americanFlagMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// blackMenuItem
			// 
			this.blackMenuItem.Index = 4;
			this.blackMenuItem.RadioCheck = true;
			this.blackMenuItem.Text = "Black";
			this.blackMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// blueColorMenuItem
			// 
			this.blueColorMenuItem.Index = 5;
			this.blueColorMenuItem.RadioCheck = true;
			this.blueColorMenuItem.Text = "Blue";
			// 
			// blueStripesMenuItem
			// 
			this.blueStripesMenuItem.Index = 6;
			this.blueStripesMenuItem.RadioCheck = true;
			this.blueStripesMenuItem.Text = "Blue Stripes";
			this.blueStripesMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// greenColorMenuItem
			// 
			this.greenColorMenuItem.Index = 7;
			this.greenColorMenuItem.RadioCheck = true;
			this.greenColorMenuItem.Text = "Green";
			// 
			// hotPinkMenuItem
			// 
			this.hotPinkMenuItem.Index = 8;
			this.hotPinkMenuItem.RadioCheck = true;
			this.hotPinkMenuItem.Text = "Hot Pink";
			this.hotPinkMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// limeMenuItem
			// 
			this.limeMenuItem.Index = 9;
			this.limeMenuItem.RadioCheck = true;
			this.limeMenuItem.Text = "Lime";
			this.limeMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// limeStripesMenuItem
			// 
			this.limeStripesMenuItem.Index = 10;
			this.limeStripesMenuItem.RadioCheck = true;
			this.limeStripesMenuItem.Text = "Lime Stripes";
			this.limeStripesMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// metallicBlueMenuItem
			// 
			this.metallicBlueMenuItem.Index = 11;
			this.metallicBlueMenuItem.RadioCheck = true;
			this.metallicBlueMenuItem.Text = "Metallic Blue";
			this.metallicBlueMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// orangeMenuItem
			// 
			this.orangeMenuItem.Index = 12;
			this.orangeMenuItem.RadioCheck = true;
			this.orangeMenuItem.Text = "Orange";
			this.orangeMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// orangeStripesMenuItem
			// 
			this.orangeStripesMenuItem.Index = 13;
			this.orangeStripesMenuItem.RadioCheck = true;
			this.orangeStripesMenuItem.Text = "Orange Stripes";
			this.orangeStripesMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// purpleColorMenuItem
			// 
			this.purpleColorMenuItem.Index = 14;
			this.purpleColorMenuItem.RadioCheck = true;
			this.purpleColorMenuItem.Text = "Purple";
			// 
			// purpleStripesMenuItem
			// 
			this.purpleStripesMenuItem.Index = 15;
			this.purpleStripesMenuItem.RadioCheck = true;
			this.purpleStripesMenuItem.Text = "Purple Stripes";
			this.purpleStripesMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// redColorMenuItem
			// 
			this.redColorMenuItem.Index = 16;
			this.redColorMenuItem.RadioCheck = true;
			this.redColorMenuItem.Text = "Red";
			// 
			// redStripesMenuItem
			// 
			this.redStripesMenuItem.Index = 17;
			this.redStripesMenuItem.RadioCheck = true;
			this.redStripesMenuItem.Text = "Red Stripes";
			this.redStripesMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// royalBlueMenuItem
			// 
			this.royalBlueMenuItem.Index = 18;
			this.royalBlueMenuItem.RadioCheck = true;
			this.royalBlueMenuItem.Text = "Royal Blue";
			this.royalBlueMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// tieDyedMenuItem
			// 
			this.tieDyedMenuItem.Index = 19;
			this.tieDyedMenuItem.RadioCheck = true;
			this.tieDyedMenuItem.Text = "Tie Dyed";
			this.tieDyedMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// turquoisMenuItem
			// 
			this.turquoisMenuItem.Index = 20;
			this.turquoisMenuItem.RadioCheck = true;
			this.turquoisMenuItem.Text = "Turquoise";
			this.turquoisMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// whiteMenuItem
			// 
			this.whiteMenuItem.Index = 21;
			this.whiteMenuItem.RadioCheck = true;
			this.whiteMenuItem.Text = "White";
			this.whiteMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// yellowColorMenuItem
			// 
			this.yellowColorMenuItem.Index = 22;
			this.yellowColorMenuItem.RadioCheck = true;
			this.yellowColorMenuItem.Text = "Yellow";
			this.yellowColorMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
			// 
			// transferModeMenuItem
			// 
			this.transferModeMenuItem.Index = 10;
			this.transferModeMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								 this.activeMenuItem,
																								 this.passiveMenuItem});
			this.transferModeMenuItem.Text = "Transfer Mode";
			this.transferModeMenuItem.Visible = false;
			// 
			// activeMenuItem
			// 
			this.activeMenuItem.Index = 0;
			this.activeMenuItem.RadioCheck = true;
			this.activeMenuItem.Text = "Active";
			this.activeMenuItem.Click += new System.EventHandler(this.activeMenuItem_Click);
			// 
			// passiveMenuItem
			// 
			this.passiveMenuItem.Checked = true;
			this.passiveMenuItem.Index = 1;
			this.passiveMenuItem.RadioCheck = true;
			this.passiveMenuItem.Text = "Passive";
			this.passiveMenuItem.Click += new System.EventHandler(this.passiveMenuItem_Click);
			// 
			// transferTypeMenuItem
			// 
			this.transferTypeMenuItem.Index = 11;
			this.transferTypeMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								  this.autoMenuItem,
																								  this.asciiMenuItem,
																								  this.binaryMenuItem,
																								  this.menuItem4,
																								  this.autoSetupMenuItem});
			this.transferTypeMenuItem.Text = "Transfer Type";
			this.transferTypeMenuItem.Visible = false;
			// 
			// autoMenuItem
			// 
			this.autoMenuItem.Checked = true;
			this.autoMenuItem.Index = 0;
			this.autoMenuItem.RadioCheck = true;
			this.autoMenuItem.Text = "Auto";
			this.autoMenuItem.Click += new System.EventHandler(this.autoMenuItem_Click);
			// 
			// asciiMenuItem
			// 
			this.asciiMenuItem.Index = 1;
			this.asciiMenuItem.RadioCheck = true;
			this.asciiMenuItem.Text = "Ascii";
			this.asciiMenuItem.Click += new System.EventHandler(this.asciiMenuItem_Click);
			// 
			// binaryMenuItem
			// 
			this.binaryMenuItem.Index = 2;
			this.binaryMenuItem.RadioCheck = true;
			this.binaryMenuItem.Text = "Binary";
			this.binaryMenuItem.Click += new System.EventHandler(this.binaryMenuItem_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 3;
			this.menuItem4.Text = "-";
			// 
			// autoSetupMenuItem
			// 
			this.autoSetupMenuItem.Index = 4;
			this.autoSetupMenuItem.Text = "Auto Setup";
			this.autoSetupMenuItem.Click += new System.EventHandler(this.autoSetupMenuItem_Click);
			// 
			// transferResumeMenuItem
			// 
			this.transferResumeMenuItem.Index = 12;
			this.transferResumeMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									this.resumeMenuItem,
																									this.overwriteMenuItem,
																									this.askMenuItem});
			this.transferResumeMenuItem.Text = "Transfer Resume";
			this.transferResumeMenuItem.Visible = false;
			// 
			// resumeMenuItem
			// 
			this.resumeMenuItem.Index = 0;
			this.resumeMenuItem.RadioCheck = true;
			this.resumeMenuItem.Text = "Resume";
			this.resumeMenuItem.Click += new System.EventHandler(this.resumeMenuItem_Click);
			// 
			// overwriteMenuItem
			// 
			this.overwriteMenuItem.Index = 1;
			this.overwriteMenuItem.RadioCheck = true;
			this.overwriteMenuItem.Text = "Overwrite";
			this.overwriteMenuItem.Click += new System.EventHandler(this.overwriteMenuItem_Click);
			// 
			// askMenuItem
			// 
			this.askMenuItem.Index = 2;
			this.askMenuItem.RadioCheck = true;
			this.askMenuItem.Text = "Ask";
			this.askMenuItem.Click += new System.EventHandler(this.askMenuItem_Click);
			// 
			// _connectionTimeoutMenu
			// 
			this._connectionTimeoutMenu.Index = 13;
			this._connectionTimeoutMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									this._connectionTimeout30secs,
																									this._connectionTimeout1min,
																									this._connectionTimeout5min,
																									this._connectionTimeout10min,
																									this._connectionTimeout20min,
																									this._connectionTimeout30min,
																									this.menuItem7,
																									this._connectionTimeoutInfinite});
			this._connectionTimeoutMenu.Text = "Connection Timeout";
			// 
			// _connectionTimeout30secs
			// 
			this._connectionTimeout30secs.Index = 0;
			this._connectionTimeout30secs.Text = "30 Seconds";
			this._connectionTimeout30secs.Click += new System.EventHandler(this._connectionTimeout30secs_Click);
			// 
			// _connectionTimeout1min
			// 
			this._connectionTimeout1min.Index = 1;
			this._connectionTimeout1min.Text = "1 Minute";
			this._connectionTimeout1min.Click += new System.EventHandler(this._connectionTimeout1min_Click);
			// 
			// _connectionTimeout5min
			// 
			this._connectionTimeout5min.Index = 2;
			this._connectionTimeout5min.Text = "5 Minutes";
			this._connectionTimeout5min.Click += new System.EventHandler(this._connectionTimeout5min_Click);
			// 
			// _connectionTimeout10min
			// 
			this._connectionTimeout10min.Index = 3;
			this._connectionTimeout10min.Text = "10 Minutes";
			this._connectionTimeout10min.Click += new System.EventHandler(this._connectionTimeout10min_Click);
			// 
			// _connectionTimeout20min
			// 
			this._connectionTimeout20min.Index = 4;
			this._connectionTimeout20min.Text = "20 Minutes";
			this._connectionTimeout20min.Click += new System.EventHandler(this._connectionTimeout20min_Click);
			// 
			// _connectionTimeout30min
			// 
			this._connectionTimeout30min.Index = 5;
			this._connectionTimeout30min.Text = "30 Minutes";
			this._connectionTimeout30min.Click += new System.EventHandler(this._connectionTimeout30min_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 6;
			this.menuItem7.Text = "-";
			// 
			// _connectionTimeoutInfinite
			// 
			this._connectionTimeoutInfinite.Index = 7;
			this._connectionTimeoutInfinite.Text = "Infinite";
			this._connectionTimeoutInfinite.Click += new System.EventHandler(this._connectionTimeoutInfinite_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 14;
			this.menuItem2.Text = "-";
			// 
			// tryTangoMenuItem
			// 
			this.tryTangoMenuItem.Index = 15;
			this.tryTangoMenuItem.Text = "Try Tango FTP";
			this.tryTangoMenuItem.Click += new System.EventHandler(this.tryTangoMenuItem_Click);
			// 
			// aboutMenuItem
			// 
			this.aboutMenuItem.Index = 16;
			this.aboutMenuItem.Text = "About Tango Drop Box";
			this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
			// 
			// _closeMenuItem
			// 
			this._closeMenuItem.Index = 17;
			this._closeMenuItem.Text = "Close";
			this._closeMenuItem.Click += new System.EventHandler(this._closeMenuItem_Click);
			// 
			// _registerMenuItem
			// 
			this._registerMenuItem.Index = 1;
			this._registerMenuItem.Text = "Register Tango DropBox Pro";
			this._registerMenuItem.Click += new System.EventHandler(this._registerMenuItem_Click);
			// 
			// TangoDropBox
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.DimGray;
			this.ClientSize = new System.Drawing.Size(158, 160);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TangoDropBox";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Form1";
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.DimGray;
			this.Load += new System.EventHandler(this.TangoDropBox_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Wires up the box, lock and label windows, then applies the default color.
		/// InitializeComponent must run first so the menu items exist. mainForm must be set before
		/// Color("Neutral"), because the Picture setter reads the preferences through it.
		/// </summary>
		public TangoDropBox(TangoNotifyForm main)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mainForm=main;

			this.ShowInTaskbar=false;
		
			//
			// Set up events for main form
			//			
			int extendedStyle=TangoDropBox.GetWindowLong(this.Handle, GWL_EXSTYLE);
			// Reading Handle here creates the native window, so the tool-window style is applied
			// before the form is first shown.
			TangoDropBox.SetWindowLong(this.Handle, GWL_EXSTYLE, extendedStyle | WS_EX_TOOLWINDOW);
			
			this.LocationChanged+=new EventHandler(TangoDropBox_LocationChanged);
			this.Load += new EventHandler(TangoDropBox_Load);

			//
			// Set up Account/Progress labels
			//			
			_accountLabel.Location=new System.Drawing.Point(ACCOUNT_LABEL_X, ACCOUNT_LABEL_Y);
			// The account label is added before the progress label's Y is computed, because that
			// position uses the account label's Height.
			this.Controls.Add(_accountLabel);
			_progressLabel.Location=new System.Drawing.Point(PROGRESS_LABEL_X, PROGRESS_LABEL_Y+_accountLabel.Height-2);
			_progressLabel.Hide();
			this.Controls.Add(_progressLabel);
			
			//
			// Set up the dropbox itself
			//
			_boxForm=new PerPixelAlphaForm();
			// The box form is shown at once, while the lock form stays hidden until Locked is set
			// to true.
			_lockForm=new PerPixelAlphaForm();
			

			// Both child forms are owned by this form, so they stay with it in z-order and
			// minimisation. Their positions still have to be set explicitly by SetBoxLocation.
			_boxForm.Owner=this;
			_boxForm.MouseDown+=new MouseEventHandler(_boxForm_MouseDown);
			_boxForm.MouseUp+=new MouseEventHandler(_boxForm_MouseUp);
			_boxForm.MouseMove+=new MouseEventHandler(_boxForm_MouseMove);
			_boxForm.AllowDrop =true;
			_boxForm.DragEnter+=new DragEventHandler(_boxForm_DragEnter);
			_boxForm.DragOver +=new DragEventHandler(_boxForm_DragOver);
			_boxForm.DragLeave+=new EventHandler(_boxForm_DragLeave);
			_boxForm.DragDrop+=new DragEventHandler(_boxForm_DragDrop);
			_boxForm.DoubleClick +=new EventHandler(TangoDropBox_DoubleClick);
			
			_boxForm.Show();

			_lockForm.Owner=this;
			_lockForm.MouseDown+=new MouseEventHandler(_boxForm_MouseDown);
			_lockForm.MouseUp+=new MouseEventHandler(_boxForm_MouseUp);
			_lockForm.MouseMove+=new MouseEventHandler(_boxForm_MouseMove);
			_lockForm.AllowDrop =true;
			_lockForm.DragEnter+=new DragEventHandler(_boxForm_DragEnter);
			_lockForm.DragOver +=new DragEventHandler(_boxForm_DragOver);
			_lockForm.DragLeave+=new EventHandler(_boxForm_DragLeave);
			_lockForm.DragDrop+=new DragEventHandler(_boxForm_DragDrop);
			_lockForm.DoubleClick +=new EventHandler(TangoDropBox_DoubleClick);

			// The lock image is loaded once from an embedded resource and rescaled by SetLockSize
			// whenever the picture is redrawn.
			Assembly assembly = Assembly.GetExecutingAssembly();
			lockBitmap = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DesktopSecureIcon2.png")) as System.Drawing.Bitmap;

			// The labels lie over the drop area, so they forward drag events to the same handlers
			// and a drop on them behaves like a drop on the box.
			_accountLabel.DragEnter+=new DragEventHandler(_boxForm_DragEnter);
			_accountLabel.DragOver +=new DragEventHandler(_boxForm_DragOver);
			_accountLabel.DragLeave+=new EventHandler(_boxForm_DragLeave);
			_accountLabel.DragDrop+=new DragEventHandler(_boxForm_DragDrop);
			
			_progressLabel.DragEnter+=new DragEventHandler(_boxForm_DragEnter);
			_progressLabel.DragOver +=new DragEventHandler(_boxForm_DragOver);
			_progressLabel.DragLeave+=new EventHandler(_boxForm_DragLeave);
			_progressLabel.DragDrop+=new DragEventHandler(_boxForm_DragDrop);
			
			
			// The FTP helper is constructed with this form; TangoDropBox_Load later assigns its
			// MainForm as well.
			_ftp=new TangoDropBoxFtp(this);

			// These five color items get their Click handler here, while the other color items
			// were wired in InitializeComponent. All of them end up calling colorMenuItem_Click.
			blueColorMenuItem.Click +=new EventHandler(colorMenuItem_Click);
			greenColorMenuItem.Click+=new EventHandler(colorMenuItem_Click);
			redColorMenuItem.Click +=new EventHandler(colorMenuItem_Click);
			yellowColorMenuItem.Click+=new EventHandler(colorMenuItem_Click);
			purpleColorMenuItem.Click+=new EventHandler(colorMenuItem_Click);
			contextMenu1.Popup+=new EventHandler(contextMenu1_Popup);

			Closing +=new CancelEventHandler(TangoDropBox_Closing);

			// Applies the default images and draws the box. At this point acct is null, so no
			// account color is written.
			Color("Neutral");
			
			// The menu entry is offered only when the companion executable is missing from its
			// fixed path under Program Files.
			string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
			programFiles+="\\Selnodor\\Tango FTP\\Tango FTP.exe";
			if (File.Exists(programFiles))
				tryTangoMenuItem.Visible=false;
			else
				tryTangoMenuItem.Visible=true;
			// The agile build hides 13 of the 21 color items. This leaves Neutral, Blue, Green,
			// Red, Yellow, Purple, Orange and Hot Pink, which are exactly RandomColor's indices 0
			// to 7, hence NUMBER_OF_COLORS = 8.
			if (TangoConstants.IS_AGILE)
			{
				blackMenuItem.Visible=false;
				blueStripesMenuItem.Visible=false;
				limeMenuItem.Visible=false;
				limeStripesMenuItem.Visible=false;
				metallicBlueMenuItem.Visible=false;
				orangeStripesMenuItem.Visible=false;
				purpleStripesMenuItem.Visible=false;
				redStripesMenuItem.Visible=false;
				royalBlueMenuItem.Visible=false;
				tieDyedMenuItem.Visible=false;
				turquoisMenuItem.Visible=false;
				americanFlagMenuItem.Visible=false;
				whiteMenuItem.Visible=false;
				NUMBER_OF_COLORS=8;
			}
			// Created after NUMBER_OF_COLORS is final, so the history size matches: 21/2 = 10 in
			// the normal build, 8/2 = 4 in the agile build.
			lastColors=new Queue(NUMBER_OF_COLORS/2);
		}
		/// <summary>
		/// Assigning the picture rescales it to a square of the preferred size, repositions both
		/// child forms, and pushes the bitmap to the box form with the preferred opacity. It also
		/// refreshes the lock overlay. Redraw reassigns the same image so new size or opacity
		/// preferences take effect.
		/// </summary>
		public Bitmap Picture
		{
			get
			{
				return _picture;
			}
			set
			{
				this._picture=value;
				// A new scaled copy is made each time from the unscaled _picture, so repeated size
				// changes do not degrade the image.
				Bitmap _resizedImage=new Bitmap(value, new System.Drawing.Size(this.mainForm.PreferencesManager.Preferences.Size, this.mainForm.PreferencesManager.Preferences.Size));
				this.SetBoxLocation();
				// Opacity is a 0 to 1 fraction turned into a 0 to 255 byte. For example, 0.5 gives
				// 127.5, which Convert.ToByte rounds to even, giving 128. A product outside the
				// byte range throws OverflowException.
				byte opacity=Convert.ToByte(this.mainForm.PreferencesManager.Preferences.Opacity*255);

				this._boxForm.SetBitmap(_resizedImage, opacity);
				this.SetLockSize();
			}
		}

		#region Mouse stuff
		/// <summary>
		/// Remembers the press point for the drag threshold in MouseMove and raises the lock
		/// overlay above the box.
		/// </summary>
		public void _boxForm_MouseDown(object sender, MouseEventArgs e)
		{
			this._mouseButton=e.Button;
			this._mousePoint=new System.Drawing.Point(e.X,e.Y);
			_lockForm.BringToFront();
		}
		/// <summary>
		/// A right-button release opens the context menu at the release point. The point is in the
		/// sender's coordinates but is tested and shown against this form's client area.
		/// </summary>
		private void _boxForm_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button==MouseButtons.Right)
			{
				System.Drawing.Point point=new Point(e.X,e.Y);
				if (this.ClientRectangle.Contains(point))
				{
					contextMenu1.Show(this, point);
				}
			}
		}
		/// <summary>
		/// The window move starts only after the left button has moved more than 4 pixels on either
		/// axis from the press point. This keeps plain clicks and double clicks from turning into
		/// drags. When the LockPosition preference is on, no move happens.
		/// </summary>
		private void _boxForm_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button==MouseButtons.Left)
			{
				System.Drawing.Point pos=new Point(e.X, e.Y);
				int xOffset=Math.Abs(pos.X-this._mousePoint.X);
				int yOffset=Math.Abs(pos.Y-this._mousePoint.Y);
				if ((xOffset>4) || (yOffset>4))
				{
					if ((e.Button==MouseButtons.Left) && !mainForm.PreferencesManager.Preferences.LockPosition)
					{
						ReleaseCapture();
						// The message goes to this form's handle, not the child form's. The system
						// moves this form, and LocationChanged then makes SetBoxLocation carry the
						// box and lock forms along.
						SendMessage(this.Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);	
					}
				}
			}
		}
		#endregion

		private void _boxForm_MouseLeave(object sender, EventArgs e)
		{
			Picture=_closed;
		}
		/// <summary>
		/// Offers a copy only when files are dragged and an account is already set. DragOver can
		/// still allow the drop for account files.
		/// </summary>
		private void _boxForm_DragEnter(object sender, DragEventArgs e) 
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop) && accountSet)
				e.Effect=DragDropEffects.Copy;
			else
				e.Effect=DragDropEffects.None;
		
		}
		/// <summary>
		/// Shows the open lid and allows a copy when an account is set, or when the first dragged
		/// path contains ".dropbox". This lets account files be dropped on a box that has no
		/// account yet.
		/// </summary>
		private void _boxForm_DragOver(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] files=(string[])(e.Data.GetData(DataFormats.FileDrop, false));
				if ((files[0].IndexOf(".dropbox")!=-1) || (accountSet))
				{
					e.Effect=DragDropEffects.Copy;
					Picture=_open;
				}
			}
		}
		private void _boxForm_DragLeave(object sender, EventArgs e)
		{
			Picture=_closed;
		}

		private void _boxForm_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			e.UseDefaultCursors=true;
		}

		/// <summary>
		/// Handles a drop in two passes over the same path list. The first pass imports every
		/// ".dropbox" path as accounts and reports the result. The second pass uploads every other
		/// path, but only if an account is set and at least one non-import path was dropped.
		/// </summary>
		private void _boxForm_DragDrop(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				Picture=_closed;
				string[] files=(string[])(e.Data.GetData(DataFormats.FileDrop, false));
				bool executeTransfers=true;
				bool foundAccounts=true;
				// ImportAccounts writes to this out variable. The first non-empty value sets the
				// account when none is set yet, so a new box adopts an imported account.
				string _account="";
				int accountsImported=0;
				foreach (string file in files)
				{
					if (file.IndexOf(".dropbox")!=-1)
					{
						accountsImported++;
						if (this.mainForm.ImportAccounts(file, out _account))
						{
							if (!accountSet)
							{
								if (_account!="")
									this.SetAccount(_account);
							}
							// Once an import has failed, executeTransfers is false, so later
							// successes cannot set foundAccounts back to true. A single failed
							// file therefore produces the failure dialog.
							if (executeTransfers==true)
								foundAccounts=true;
						}
						else
						{
							if (executeTransfers==true)
							{
								executeTransfers=false;
								foundAccounts=false;
							}
						}
					}
				}
				if ((accountsImported>0) && (foundAccounts!=false))
				{
					TangoGenericDialog dialog=new TangoGenericDialog(this, false);
					dialog.TitleText="Import Successful!";
					dialog.LabelText="The accounts have been imported successfully. Double click the DropBox to manage accounts.";
					dialog.ShowDialog();
				}
				else if (accountsImported>0)
				{
					TangoGenericErrorDialog dialog=new TangoGenericErrorDialog(this);
					dialog.TitleText="Import Failed!";
					dialog.LabelText="There was an error importing these accounts.";
					dialog.ShowDialog();
				}
				// Example: dropping one ".dropbox" file and two documents gives accountsImported =
				// 1, which is less than 3, so the two documents are uploaded if an account is set.
				if ((accountsImported<files.Length) && (accountSet))
				{
					Picture=_closed;
					// Nothing is uploaded if Connect returns false. Otherwise the progress label
					// and Cancel menu item are shown before the loop starts.
					if (this._ftp.Connect())
					{
						this.Progress=true;
						_stopped=false;
						foreach (string file in files)
						{
						
							// _stopped is cleared just before the loop and set by
							// cancelMenuItem_Click, so a cancel skips every remaining path.
							if (this._stopped)
								break;
										
							if (file.IndexOf(".dropbox")==-1)
							{
								// A path that is not an existing directory is treated as a file.
								// An access-denied error skips only that entry, and the loop goes
								// on with the next one.
								if (Directory.Exists(file))
								{
									try
									{
										this._ftp.UploadDirectory(new DirectoryInfo(file));
									}
									catch (UnauthorizedAccessException)
									{
									}
								}
								else
								{
									try
									{
										this._ftp.UploadFile(new FileInfo(file));
									}
									catch (UnauthorizedAccessException)
									{
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Scales the lock image to the same square size and opacity as the box image, so the
		/// overlay covers the box exactly.
		/// </summary>
		private void SetLockSize()
		{
			Bitmap resizedBitmap=new Bitmap(lockBitmap, new System.Drawing.Size(this.mainForm.PreferencesManager.Preferences.Size, this.mainForm.PreferencesManager.Preferences.Size));
			byte opacity=Convert.ToByte(this.mainForm.PreferencesManager.Preferences.Opacity*255);
			_lockForm.SetBitmap(resizedBitmap, opacity);
		}
		private void TangoDropBox_LocationChanged(object sender, System.EventArgs e)
		{
			SetBoxLocation();
		}
		/// <summary>
		/// Places both child forms horizontally centred in this form, with their bottom edge above
		/// the progress label. At size 128: diff = 0, xDiff = (158 - 128)/2 + 2 = 17, yDiff =
		/// labelY - 128 - 5. At size 64: diff = 64, and the extra lift is 0.0625 × 64 = 4 px, so
		/// yDiff = labelY - 64 - 5 - 4.
		/// </summary>
		private void SetBoxLocation()
		{
			double diff=Math.Abs(this.mainForm.PreferencesManager.Preferences.Size-128);
			int otherDiff=Convert.ToInt32((0.0625)*diff);
			int xDiff=(this.ClientRectangle.Width-(this.mainForm.PreferencesManager.Preferences.Size))/2+2;
			int yDiff=this._progressLabel.Location.Y-(this.mainForm.PreferencesManager.Preferences.Size)-(TangoDropBox.BOX_LABEL_BUFFER)-(otherDiff);
			this._boxForm.Location=new Point(this.Location.X+xDiff, this.Location.Y+yDiff);
			// The lock form always shares the box form's location, so moving one here moves the
			// overlay with it.
			this._lockForm.Location=this._boxForm.Location;
		}

		/// <summary>
		/// After the form loads, trims memory, hands the FTP helper this form, and hides the
		/// upgrade entry and its separator in the registered build.
		/// </summary>
		private void TangoDropBox_Load(object sender, EventArgs e)
		{
			this.SetProcessWorkingSetSize();
			_ftp.MainForm=this;
			if (Registrar.IsPro)
			{
				this.upgradeMenuItem.Visible=false;
				this.menuItem5.Visible=false;
			}
		}

		/// <summary>
		/// Asks the system to trim this process's working set. Any exception is swallowed, so
		/// callers can use it freely after loading images or finishing a transfer.
		/// </summary>
		public void SetProcessWorkingSetSize()
		{
			try
			{
				Process process=Process.GetCurrentProcess();
				SetProcessWorkingSetSize(process.Handle, -1, -1);
			}
			catch{}
		}

		#region Close Dropbox item
		/// <summary>
		/// Closes and releases both child forms and detaches the account event handlers, then
		/// closes this form. Close raises Closing, which saves the current location into the
		/// account.
		/// </summary>
		private void _closeMenuItem_Click(object sender, EventArgs e)
		{
			this._boxForm.Close();
			this._boxForm.Dispose();
			this._boxForm=null;
			this._lockForm.Close();
			this._lockForm.Dispose();
			this._lockForm=null;
			if (this.acct!=null)
			{
				this.acct.AccountNameChanged-=new AccountNameChangedHandler(acct_AccountNameChanged);
				this.acct.SecureChanged-=new SecureChangedHandler(acct_SecureChanged);
			}
			Close();
		}
		#endregion

		#region progress properties
		/// <summary>
		/// Showing progress reveals the Cancel item and its separator and hides the transfer
		/// setting submenus, so settings cannot change during an upload. Hiding it resets the
		/// label's counters to zero, restores those submenus, and trims memory.
		/// </summary>
		public bool Progress
		{
			get
			{
				return _progressLabel.Visible;
			}
			set
			{
				if (value==true)
				{
					_progressLabel.Show();
					this.cancelMenuItem.Visible=true;
					this.cancelSeparator.Visible=true;
					this.transferModeMenuItem.Visible=false;
					this.transferTypeMenuItem.Visible=false;
					this.transferResumeMenuItem.Visible=false;
				}
				else
				{
					_progressLabel.Hide();
					this._progressLabel.Refresh();
					_progressLabel.Percent=0;
					_progressLabel.Total=0;
					_progressLabel.Current=0;
					this.cancelMenuItem.Visible=false;
					this.cancelSeparator.Visible=false;
					this.transferModeMenuItem.Visible=true;
					this.transferTypeMenuItem.Visible=true;
					this.transferResumeMenuItem.Visible=true;
					SetProcessWorkingSetSize();
				}
			}
		}
		public int Total
		{
			get
			{
				return this._progressLabel.Total;
			}
			set
			{
				this._progressLabel.Total=value;
			}
		}
		public int Current
		{
			get
			{
				return this._progressLabel.Current;
			}
			set
			{
				this._progressLabel.Current=value;
			}
		}
		public int Percent
		{
			get
			{
				return _progressLabel.Percent;
			}
			set
			{
				_progressLabel.Percent=value;
			}
		}
		#endregion

		/// <summary>
		/// Reassigns the current image so it is rescaled and repositioned with the current
		/// preferences.
		/// </summary>
		public void Redraw()
		{
			this.Picture=this._picture;
		}
		/// <summary>
		/// Hides this form and both child forms together. The child forms are separate windows and
		/// do not hide with their owner.
		/// </summary>
		public void Disappear()
		{
			this.Hide();
			this._boxForm.Hide();
			this._lockForm.Hide();
		}
		/// <summary>
		/// Shows the box again. The lock overlay is shown only when locked, and it is raised above
		/// the box.
		/// </summary>
		public void Reappear()
		{
			this.Show();
			this._boxForm.Show();
			if (this.locked)
			{
				this._lockForm.Show();
				_lockForm.BringToFront();
			}
			this.Activate();
		}
		/// <summary>
		/// The clicked item's Text is the color name passed to Color, so a menu caption must match
		/// a case label in Color exactly. All color items are unchecked and then the sender is
		/// checked, which works like a radio group.
		/// </summary>
		private void colorMenuItem_Click(object sender, EventArgs e)
		{
			MenuItem item=(MenuItem)sender;
			Color(item.Text);
			neutralColorMenuItem.Checked=false;
			blueColorMenuItem.Checked=false;
			greenColorMenuItem.Checked=false;
			redColorMenuItem.Checked=false;
			yellowColorMenuItem.Checked=false;
			purpleColorMenuItem.Checked=false;
			orangeMenuItem.Checked=false;
			blackMenuItem.Checked=false;
			blueStripesMenuItem.Checked=false;
			limeMenuItem.Checked=false;
			limeStripesMenuItem.Checked=false;
			metallicBlueMenuItem.Checked=false;
			orangeStripesMenuItem.Checked=false;
			purpleStripesMenuItem.Checked=false;
			redStripesMenuItem.Checked=false;
			royalBlueMenuItem.Checked=false;
			tieDyedMenuItem.Checked=false;
			turquoisMenuItem.Checked=false;
			americanFlagMenuItem.Checked=false;
			whiteMenuItem.Checked=false;
			hotPinkMenuItem.Checked=false;
			item.Checked=true;
		}
		/// <summary>
		/// Picks a color index that is not in the recent history, then clicks the matching menu
		/// item. With 21 colors and a history of 10, at least 11 indices are always available.
		/// Example: if the queue already holds 10 indices, the oldest is dequeued before the new
		/// one is enqueued.
		/// </summary>
		public void RandomColor()
		{
			Random rand=new Random();
			int random=rand.Next(NUMBER_OF_COLORS);
			// Retries until the index is outside the history. The history never holds more than
			// half the colors, so a free index always exists.
			while(lastColors.Contains(random))
				random=rand.Next(NUMBER_OF_COLORS);
			if (lastColors.Count>0)
				if (lastColors.Count==NUMBER_OF_COLORS/2)
					lastColors.Dequeue();
			lastColors.Enqueue(random);
		    // The index-to-item mapping must keep 0 to 7 on the colors that stay visible in the
		    // agile build. The case order in the source does not matter, only the numbers.
		    switch (random)
			{ 
			case 0: 
                this.neutralColorMenuItem.PerformClick();
				break;
			case 1: 
                this.blueColorMenuItem.PerformClick();
				break;
			case 2: 
                this.greenColorMenuItem.PerformClick();
				break;
			case 3:
                this.redColorMenuItem.PerformClick();
				break;
			case 4: 
                this.yellowColorMenuItem.PerformClick();
				break;
			case 5: 
                this.purpleColorMenuItem.PerformClick();
				break;
			case 6: 
                this.orangeMenuItem.PerformClick();
				break;
			case 7: 
                this.hotPinkMenuItem.PerformClick();
				break;
			case 8: 
                this.blackMenuItem.PerformClick();
				break;
			case 9: 
                this.blueStripesMenuItem.PerformClick();
                break;
            case 19:
                this.americanFlagMenuItem.PerformClick();
                break;
			case 10: 
                this.limeMenuItem.PerformClick();
                break;
            case 11:
                this.limeStripesMenuItem.PerformClick();
                break;
            case 12:
                this.metallicBlueMenuItem.PerformClick();
                break;
            case 14:
                this.purpleStripesMenuItem.PerformClick();
                break;
            case 13:
                this.orangeStripesMenuItem.PerformClick();
                break;
            case 16:
                this.royalBlueMenuItem.PerformClick();
                break;
            case 17:
                this.tieDyedMenuItem.PerformClick();
                break;
            case 18:
                this.turquoisMenuItem.PerformClick();
                break;
            case 20:
                this.whiteMenuItem.PerformClick();
				break;
            case 15:
                this.redStripesMenuItem.PerformClick();
				break;
            default:
				this.neutralColorMenuItem.PerformClick();
				break;
            }
        }

        /// <summary>
        /// Maps a saved color name to its menu item and clicks it. Any unknown name falls back to
        /// Neutral. Clicking goes through colorMenuItem_Click, so the check marks, images and
        /// account color all update together.
        /// </summary>
        public void SetColor(string color)
		{
			switch (color)
			{
				case "Neutral":
            		this.neutralColorMenuItem.PerformClick();
					return;
				case "Blue":
					this.blueColorMenuItem.PerformClick();
					return;
				case "Green":
					this.greenColorMenuItem.PerformClick();
					return;
				case "Red":
					this.redColorMenuItem.PerformClick();
					return;
				case "Yellow":
					this.yellowColorMenuItem.PerformClick();
					return;
				case "Purple":
					this.purpleColorMenuItem.PerformClick();
					return;
				case "Orange":
					this.orangeMenuItem.PerformClick();
					return;
				case "Hot Pink":
					this.hotPinkMenuItem.PerformClick();
					return;
				case "Black":
					this.blackMenuItem.PerformClick();
					return;
				case "Blue Stripes":
					this.blueStripesMenuItem.PerformClick();
					return;
				case "Lime":
					this.limeMenuItem.PerformClick();
					return;
				case "Lime Stripes":
					this.limeStripesMenuItem.PerformClick();
					return;
				case "Metallic Blue":
					this.metallicBlueMenuItem.PerformClick();
					return;
				case "Orange Stripes":
					this.orangeStripesMenuItem.PerformClick();
					return;
				case "Purple Stripes":
					this.purpleStripesMenuItem.PerformClick();
					return;
				case "Red Stripes":
					this.redStripesMenuItem.PerformClick();
					return;
				case "Royal Blue":
					this.royalBlueMenuItem.PerformClick();
					return;
				case "Tie Dyed":
					this.tieDyedMenuItem.PerformClick();
					return;
				case "Turquoise":
					this.turquoisMenuItem.PerformClick();
					return;
				case "American Flag":
					this.americanFlagMenuItem.PerformClick();
					return;
				case "White":
					this.whiteMenuItem.PerformClick();
					return;
				default:
					this.neutralColorMenuItem.PerformClick();
					return;
			}
		}
		/// <summary>
		/// Writes the name into the current account, if there is one. It then loads the matching
		/// closed and open images from embedded resources and redraws the box with the closed
		/// image. In the agile build, the patterned and extra colors load nothing and keep the
		/// previous images.
		/// </summary>
		private void Color(string color)
		{
			if (acct!=null)
				acct.Color=color;
			Assembly assembly = Assembly.GetExecutingAssembly();

			switch (color)
            {
				case "Neutral":
					if (TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedNeutral-AP.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenNeutral-AP.png")) as System.Drawing.Bitmap;
					}
					else
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedNeutral.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenNeutral.png")) as System.Drawing.Bitmap;
					}
					break;
				case "Blue":
					if (TangoConstants.IS_AGILE)
					{
						_closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedBlue-AP.png")) as System.Drawing.Bitmap;
						_open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenBlue-AP.png")) as System.Drawing.Bitmap;
					}
					else
					{
						_closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedBlue.png")) as System.Drawing.Bitmap;
						_open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenBlue.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Green":
					if (TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedGreen-AP.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenGreen-AP.png")) as System.Drawing.Bitmap;
					}
					else
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedGreen.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenGreen.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Red":
					if (TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedRed-AP.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenRed-AP.png")) as System.Drawing.Bitmap;
					}
					else
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedRed.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenRed.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Yellow":
					if (TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedYellow-AP.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenYellow-AP.png")) as System.Drawing.Bitmap;
					}
					else
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedYellow.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenYellow.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Purple":
					if (TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedPurple-AP.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenPurple-AP.png")) as System.Drawing.Bitmap;
					}
					else
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedPurple.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenPurple.png")) as System.Drawing.Bitmap;
					}
					break;
				case "Orange":
					if (TangoConstants.IS_AGILE)
					{
						_closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedOrange-AP.png")) as System.Drawing.Bitmap;
						_open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenOrange-AP.png")) as System.Drawing.Bitmap;
					}
					else
					{
						_closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedOrange.png")) as System.Drawing.Bitmap;
						_open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenOrange.png")) as System.Drawing.Bitmap;
					}
					break;
				case "Hot Pink":
					if (TangoConstants.IS_AGILE)
					{
						_closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedHotPink-AP.png")) as System.Drawing.Bitmap;
						_open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenHotPink-AP.png")) as System.Drawing.Bitmap;
					}
					else
					{
						_closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedPink.png")) as System.Drawing.Bitmap;
						_open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenPink.png")) as System.Drawing.Bitmap;
					}
					break;
				case "Black":
					if (!TangoConstants.IS_AGILE)
					{
						_closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedBlack.png")) as System.Drawing.Bitmap;
						_open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenBlack.png")) as System.Drawing.Bitmap;
					}
					break;
				case "Blue Stripes":
					if (!TangoConstants.IS_AGILE)
					{	
                       _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedBlueS.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenBlueS.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Lime":
					if (!TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedLime.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenLime.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Lime Stripes":
					if (!TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedLimeS.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenLimeS.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Metallic Blue":
					if (!TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedMetallicBlue.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenMetallicBlue.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Orange Stripes":
					if (!TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedOrangeS.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenOrangeS.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Purple Stripes":
					if (!TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedPurpleS.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenPurpleS.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Red Stripes":
					if (!TangoConstants.IS_AGILE)
					{
			              _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedRedS.png")) as System.Drawing.Bitmap;
                          _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenRedS.png")) as System.Drawing.Bitmap;
					}
					break;
                 case "Royal Blue":
					if (!TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedRoyalBlue.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenRoyalBlue.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Tie Dyed":
					if (!TangoConstants.IS_AGILE)
					{
			              _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedTieDye.png")) as System.Drawing.Bitmap;
                          _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenTieDye.png")) as System.Drawing.Bitmap;
					}
					break;
                case "Turquoise":
					if (!TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedTurquoise.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenTurquoise.png")) as System.Drawing.Bitmap;
					}
					break;
                case "American Flag":
					if (!TangoConstants.IS_AGILE)
				    {
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedUSflag.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenUSflag.png")) as System.Drawing.Bitmap;
					}
					break;
                case "White":
					if (!TangoConstants.IS_AGILE)
					{
			              _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedWhite.png")) as System.Drawing.Bitmap;
                          _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenWhite.png")) as System.Drawing.Bitmap;
					}
					break;
                default:
					if (TangoConstants.IS_AGILE)
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedNeutral-AP.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenNeutral-AP.png")) as System.Drawing.Bitmap;
					}
					else
					{
			          _closed = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedNeutral.png")) as System.Drawing.Bitmap;
                       _open = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenNeutral.png")) as System.Drawing.Bitmap;
					}
					break;
			}
			Picture=this._closed;
			SetProcessWorkingSetSize();
		}

		#region Account Methods
		private void _manageMenuItem_Click(object sender, EventArgs e)
		{
			this.ManageAccounts();
		}
	
		public void ManageAccounts()
		{
            mainForm.ManageAccounts(this.Nickname);
		}

		/// <summary>
		/// Rebuilds the account submenu on each popup. It removes whatever sits at index 6 and
		/// inserts a fresh submenu listing every account. An account is disabled when AccountInUse
		/// reports it in use. In the registered build, the upgrade, register and separator items
		/// are also hidden.
		/// </summary>
		public void SetupAccountMenuItems()
		{
			this.contextMenu1.MenuItems.RemoveAt(ACCOUNT_MENU_INDEX);
			_accountMenuItem=new MenuItem();
			_accountMenuItem.Text="Change This Account";
			int i=0;
			foreach (TangoDropBoxAccount acct in this.mainForm.AccountManager.Accounts)
			{
				MenuItem item=new MenuItem(acct.Nickname);
				item.Click+=new EventHandler(item_Click);
				item.Enabled=!this.mainForm.AccountInUse(acct.Nickname);
				// Items are inserted at positions 0, 1, 2 and so on, so the submenu keeps the
				// order of AccountManager.Accounts.
				this._accountMenuItem.MenuItems.Add(i++, item);
			}
			this.contextMenu1.MenuItems.Add(ACCOUNT_MENU_INDEX, _accountMenuItem);
			if (Registrar.IsPro)
			{
				this.upgradeMenuItem.Visible=false;
				this._registerMenuItem.Visible=false;
				this.menuItem5.Visible=false;
			}
		}
		private void item_Click(object sender, EventArgs e)
		{
			this.SetAccount(((MenuItem)sender).Text);
		}
		/// <summary>
		/// Moves the box to the location saved in the account. An empty saved location leaves the
		/// current position alone.
		/// </summary>
		public void SetLocation()
		{
			if (acct!=null)
				if (acct.Location.IsEmpty==false)
					this.Location=acct.Location;
		}
		/// <summary>
		/// Makes the named account current and loads its color, lock, transfer type, passive mode,
		/// resume action and timeout into the menus. Events from the previous account are detached
		/// first, so only the current account updates the label and lock. Any exception inside is
		/// swallowed, and the remaining steps are skipped.
		/// </summary>
		public void SetAccount(string name)
		{
			if (this.acct!=null)
			{
				this.acct.AccountNameChanged-=new AccountNameChangedHandler(acct_AccountNameChanged);
				this.acct.SecureChanged-=new SecureChangedHandler(acct_SecureChanged);
			}
			try
			{
				this.acct=this.mainForm.AccountManager.GetAccount(name);
				_accountLabel.Nickname=this.acct.Nickname;
				this._ftp.Account=this.acct;
				this.accountSet=true;
				this.acct.AccountNameChanged+=new AccountNameChangedHandler(acct_AccountNameChanged);
				this.acct.SecureChanged+=new SecureChangedHandler(acct_SecureChanged);
				this.transferTypeMenuItem.Visible=true;
				this.transferModeMenuItem.Visible=true;
				this.transferResumeMenuItem.Visible=true;
				SetColor(this.acct.Color);
				this.Locked=this.acct.Secure;
				// A transfer type other than "Auto", "Ascii" or "Binary" clicks nothing. The type
				// and mode handlers only act when their item is not already checked.
				switch (this.acct.TransferType)
				{
					case "Auto":
						this.autoMenuItem.PerformClick();
						break;
					case "Ascii":
						this.asciiMenuItem.PerformClick();
						break;
					case "Binary":
						this.binaryMenuItem.PerformClick();
						break;
				}
				if (this.acct.Passive==true)
				{
					this.passiveMenuItem.PerformClick();
				}
				else
				{
					this.activeMenuItem.PerformClick();
				}
				this.SetResume(this.acct.Resume);
				// Timeouts are in milliseconds, and -1 means infinite. These cases must match the
				// values written by the timeout click handlers, for example 5*60000 = 300000. The
				// previous account's tick is cleared first, so only this account's is left.
				foreach (MenuItem item in this._connectionTimeoutMenu.MenuItems)
				{
					item.Checked=false;
				}
				switch (this.acct.Timeout)
				{
					case 30000:
						this._connectionTimeout30secs.Checked=true;
						break;
					case 60000:
						this._connectionTimeout1min.Checked=true;
						break;
					case 300000:
						this._connectionTimeout5min.Checked=true;
						break;
					case 600000:
						this._connectionTimeout10min.Checked=true;
						break;
					case 1200000:
						this._connectionTimeout20min.Checked=true;
						break;
					case 1800000:
						this._connectionTimeout30min.Checked=true;
						break;
					case -1:
						this._connectionTimeoutInfinite.Checked=true;
						break;
					default:
						// use 30 secs as default
						this.acct.Timeout=30000;
						this._connectionTimeout30secs.Checked=true;
						break;
				}
				this._ftp.Timeout=this.acct.Timeout;
			}
			catch{}
		}
		/// <summary>
		/// Stores the resume action and ticks the matching item. Any string other than "resume" or
		/// "overwrite", including the empty string, selects Ask. If Ask was not checked yet, its
		/// handler then rewrites the account value to "".
		/// </summary>
		public void SetResume(string resume)
		{
			this.acct.Resume=resume;
			switch(resume)
			{
				case "resume":
					resumeMenuItem.PerformClick();
					break;
				case "overwrite":
					overwriteMenuItem.PerformClick();
					break;
				case "":
					askMenuItem.PerformClick();
					break;
				default:
					askMenuItem.PerformClick();
					break;
			}
		}
		public string Nickname
		{
			get
			{
				return _accountLabel.Nickname;
			}
		}
		/// <summary>
		/// The account submenu is rebuilt before the menu opens, so it lists the current accounts.
		/// It is hidden while a transfer is running, so the account cannot change during an upload.
		/// </summary>
		private void contextMenu1_Popup(object sender, EventArgs e)
		{
			this.SetupAccountMenuItems();
			if (this.Transfering)
			{
				this._accountMenuItem.Visible=false;
			}
		}
		#endregion
		public bool Transfering
		{
			get
			{
				return this._ftp.Transfering;
			}
		}
		private void acct_AccountNameChanged(object sender, AccountNameChangedEventArgs e)
		{
			this._accountLabel.Nickname=e.NewName;
		}

		/// <summary>
		/// Sets _stopped first, so the upload loop in DragDrop stops at its next check. Then it
		/// hides the progress display and cancels the FTP helper.
		/// </summary>
		private void cancelMenuItem_Click(object sender, EventArgs e)
		{
			this._stopped=true;
			this.Progress=false;
			this._ftp.Cancel();
		}

		/// <summary>
		/// The mode, type and resume handlers write their setting only when their item is not
		/// already checked, and then tick it and untick the others. Re-clicking the current choice
		/// does nothing.
		/// </summary>
		private void passiveMenuItem_Click(object sender, EventArgs e)
		{
			if (passiveMenuItem.Checked==false)
			{
				this._ftp.Passive=true;
				this.passiveMenuItem.Checked=true;
				this.activeMenuItem.Checked=false;
			}
		}

		private void activeMenuItem_Click(object sender, EventArgs e)
		{
			if (activeMenuItem.Checked==false)
			{
				this._ftp.Passive=false;
				this.passiveMenuItem.Checked=false;
				this.activeMenuItem.Checked=true;
			}
		}

		private void autoMenuItem_Click(object sender, EventArgs e)
		{
			if (this.autoMenuItem.Checked==false)
			{
				this.acct.TransferType="Auto";
				this.autoMenuItem.Checked=true;
				this.asciiMenuItem.Checked=false;
				this.binaryMenuItem.Checked=false;
			}
		}

		private void asciiMenuItem_Click(object sender, EventArgs e)
		{
			if (this.asciiMenuItem.Checked==false)
			{
				this.acct.TransferType="Ascii";
				this.autoMenuItem.Checked=false;
				this.asciiMenuItem.Checked=true;
				this.binaryMenuItem.Checked=false;
			}
		}

		private void binaryMenuItem_Click(object sender, EventArgs e)
		{
			if (this.binaryMenuItem.Checked==false)
			{
				this.acct.TransferType="Binary";
				this.autoMenuItem.Checked=false;
				this.asciiMenuItem.Checked=false;
				this.binaryMenuItem.Checked=true;
			}
		}

		private void randomColorMenuItem_Click(object sender, EventArgs e)
		{
			this.RandomColor();
		}
		public TangoNotifyForm MainForm
		{
			get
			{
				return this.mainForm;
			}
		}

		public TangoDropBoxAccount Account
		{
			get
			{
				return acct;
			}
		}

		/// <summary>
		/// Saves the window position into the account when the form closes, so SetLocation can
		/// restore it later.
		/// </summary>
		private void TangoDropBox_Closing(object sender, CancelEventArgs e)
		{
			if (acct!=null)
				acct.Location=this.Location;
		}

		private void lockPositionMenuItem_Click(object sender, EventArgs e)
		{
		}

		private void tryTangoMenuItem_Click(object sender, EventArgs e)
		{
			// Process.Start with an address string lets the shell open it in the default browser.
			System.Diagnostics.Process.Start("http://www.ftp-client.example");
		}

		private void aboutMenuItem_Click(object sender, EventArgs e)
		{
			TangoAboutBox box=new TangoAboutBox();
			box.Show();
		}

		private void autoSetupMenuItem_Click(object sender, EventArgs e)
		{
			this.mainForm.PreferencesManager.ManageAsciiTypes();
		}

		private void resumeMenuItem_Click(object sender, EventArgs e)
		{
			if (this.resumeMenuItem.Checked==false)
			{
				this.acct.Resume="resume";
				this._ftp.AlwaysTakeAction="resume";
				this.resumeMenuItem.Checked=true;
				this.overwriteMenuItem.Checked=false;
				this.askMenuItem.Checked=false;
			}
		}

		private void overwriteMenuItem_Click(object sender, EventArgs e)
		{
			if (this.overwriteMenuItem.Checked==false)
			{
				this.acct.Resume="overwrite";
				this._ftp.AlwaysTakeAction="overwrite";
				this.resumeMenuItem.Checked=false;
				this.overwriteMenuItem.Checked=true;
				this.askMenuItem.Checked=false;
			}
		}

		private void askMenuItem_Click(object sender, EventArgs e)
		{
			if (this.askMenuItem.Checked==false)
			{
				this.acct.Resume="";
				this._ftp.AlwaysTakeAction="";
				this.resumeMenuItem.Checked=false;
				this.overwriteMenuItem.Checked=false;
				this.askMenuItem.Checked=true;
			}
		}

		private void TangoDropBox_DoubleClick(object sender, EventArgs e)
		{
			this.ManageAccounts();
		}

		private void menuItem3_Click(object sender, EventArgs e)
		{
		
		}

		/// <summary>
		/// Opens another box in the registered build; otherwise shows the upgrade dialog.
		/// </summary>
		private void emptyBoxMenuItem_Click(object sender, EventArgs e)
		{
			if (Registrar.IsPro)
			{
				this.MainForm.AddBox();
			}
			else
			{
				this.MainForm.ShowUpgradeDialog();
			}
		}

		/// <summary>
		/// The setter assigns the field and branches on the assigned value. A true value shows the
		/// lock overlay only in the registered or agile build, while a false value always hides it.
		/// </summary>
		public bool Locked
		{
			get
			{
				return this.locked;
			}
			set
			{
				if (this.locked=value)
				{
					
					if ((Registrar.IsPro) || TangoConstants.IS_AGILE)
					{
						this._lockForm.Show();
						this._lockForm.BringToFront();
					}
				}
				else
				{
					this._lockForm.Hide();
				}
			}
		}
		private void acct_SecureChanged(object sender, SecureChangedEventArgs e)
		{
			this.Locked=e.Secure;
		}
		private void _lockForm_LostFocus(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The upgrade entry and its separator are hidden only when Purchase returns true.
		/// </summary>
		private void upgradeMenuItem_Click(object sender, EventArgs e)
		{
			if (this.mainForm.Purchase())
			{
				this.upgradeMenuItem.Visible=false;
				this.menuItem5.Visible=false;
			}
		}
		private void _registerMenuItem_Click(object sender, EventArgs e)
		{
			this.mainForm.ManualRegister();
		}

		/// <summary>
		/// Each timeout handler writes its value to the FTP helper first and then copies it into
		/// the account, so both hold the same number. It ticks only its own item. For example, 5
		/// minutes is 5 × 60000 = 300000 ms, and Infinite is -1.
		/// </summary>
		private void _connectionTimeout30secs_Click(object sender, EventArgs e)
		{
			if (this._connectionTimeout30secs.Checked==false)
			{
				this._ftp.Timeout=30000;
				this.acct.Timeout=this._ftp.Timeout;
				this._connectionTimeout30secs.Checked=true;
				this._connectionTimeout1min.Checked=false;
				this._connectionTimeout5min.Checked=false;
				this._connectionTimeout10min.Checked=false;
				this._connectionTimeout20min.Checked=false;
				this._connectionTimeout30min.Checked=false;
				this._connectionTimeoutInfinite.Checked=false;
			}
		}

		private void _connectionTimeout1min_Click(object sender, EventArgs e)
		{
			
			if (this._connectionTimeout1min.Checked==false)
			{
				this._ftp.Timeout=60000;
				this.acct.Timeout=this._ftp.Timeout;
				this._connectionTimeout30secs.Checked=false;
				this._connectionTimeout1min.Checked=true;
				this._connectionTimeout5min.Checked=false;
				this._connectionTimeout10min.Checked=false;
				this._connectionTimeout20min.Checked=false;
				this._connectionTimeout30min.Checked=false;
				this._connectionTimeoutInfinite.Checked=false;
			}
		}

		private void _connectionTimeout5min_Click(object sender, EventArgs e)
		{
			if (this._connectionTimeout5min.Checked==false)
			{
				this._ftp.Timeout=5*60000;
				this.acct.Timeout=this._ftp.Timeout;
				this._connectionTimeout30secs.Checked=false;
				this._connectionTimeout1min.Checked=false;
				this._connectionTimeout5min.Checked=true;
				this._connectionTimeout10min.Checked=false;
				this._connectionTimeout20min.Checked=false;
				this._connectionTimeout30min.Checked=false;
				this._connectionTimeoutInfinite.Checked=false;
			}
		}

		private void _connectionTimeout10min_Click(object sender, EventArgs e)
		{
			if (this._connectionTimeout10min.Checked==false)
			{
				this._ftp.Timeout=10*60000;
				this.acct.Timeout=this._ftp.Timeout;
				this._connectionTimeout30secs.Checked=false;
				this._connectionTimeout1min.Checked=false;
				this._connectionTimeout5min.Checked=false;
				this._connectionTimeout10min.Checked=true;
				this._connectionTimeout20min.Checked=false;
				this._connectionTimeout30min.Checked=false;
				this._connectionTimeoutInfinite.Checked=false;
			}
		}

		private void _connectionTimeout20min_Click(object sender, EventArgs e)
		{
			if (this._connectionTimeout20min.Checked==false)
			{
				this._ftp.Timeout=20*60000;
				this.acct.Timeout=this._ftp.Timeout;
				this._connectionTimeout30secs.Checked=false;
				this._connectionTimeout1min.Checked=false;
				this._connectionTimeout5min.Checked=false;
				this._connectionTimeout10min.Checked=false;
				this._connectionTimeout20min.Checked=true;
				this._connectionTimeout30min.Checked=false;
				this._connectionTimeoutInfinite.Checked=false;
			}
		}

		private void _connectionTimeout30min_Click(object sender, EventArgs e)
		{
			if (this._connectionTimeout30min.Checked==false)
			{
				this._ftp.Timeout=30*60000;
				this.acct.Timeout=this._ftp.Timeout;
				this._connectionTimeout30secs.Checked=false;
				this._connectionTimeout1min.Checked=false;
				this._connectionTimeout5min.Checked=false;
				this._connectionTimeout10min.Checked=false;
				this._connectionTimeout20min.Checked=false;
				this._connectionTimeout30min.Checked=true;
				this._connectionTimeoutInfinite.Checked=false;
			}
		}

		private void _connectionTimeoutInfinite_Click(object sender, EventArgs e)
		{
			if (this._connectionTimeoutInfinite.Checked==false)
			{
				this._ftp.Timeout=-1;
				this.acct.Timeout=this._ftp.Timeout;
				this._connectionTimeout30secs.Checked=false;
				this._connectionTimeout1min.Checked=false;
				this._connectionTimeout5min.Checked=false;
				this._connectionTimeout10min.Checked=false;
				this._connectionTimeout20min.Checked=false;
				this._connectionTimeout30min.Checked=false;
				this._connectionTimeoutInfinite.Checked=true;
			}
		}
	}
}
