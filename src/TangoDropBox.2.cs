/*
 * Keeps a small always-on-top drop target on screen and uploads the files and folders dropped on
 * it through the FTP helper for the selected account. The form itself is borderless with a
 * background equal to its transparency key, so only its account and progress labels show; a
 * separate owned per-pixel-alpha form draws the box image and is kept positioned just above the
 * labels. Mouse and drag events from the box form and both labels share one set of handlers, and
 * dragging the box moves this form. The context menu selects an account, colour, transfer mode,
 * type and resume choice. The menu click handlers are the only place those settings reach `acct`
 * and `_ftp`, and `SetAccount` replays an account's stored settings by calling `PerformClick` on
 * the matching items.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;

namespace Selnodor.TangoDropBox
{
  public partial class TangoDropBox : Form
  {
    protected bool _main = false;
    private ProgressLabel _progressLabel = new ProgressLabel();
    /// <summary>
    /// Separate layered window that shows the box bitmap and receives the mouse and drag events; it
    /// is owned by this form and is moved to match it whenever this form's location changes.
    /// </summary>
    private PerPixelAlphaForm _boxForm = new PerPixelAlphaForm();
    
    /// <summary>
    /// Last unscaled bitmap given to `Picture`, kept so `Redraw` can rescale it from the source
    /// image.
    /// </summary>
    private Bitmap _picture;
    /// <summary>
    /// Closed and open images for the current colour, reloaded as a pair by `Color`.
    /// </summary>
    private Bitmap _closed;
    private Bitmap _open;

    private MouseButtons _mouseButton;

    /// <summary>
    /// Sending this message with `HTCAPTION` makes Windows act as if the left button went down on a
    /// title bar, which starts its own window-move loop for a borderless form.
    /// </summary>
    public const int WM_NCLBUTTONDOWN = 0xA1;
    public const int HTCAPTION = 0x2;
    
    private bool accountSet = false;
    private TangoDropBoxAccount acct = null;

    /// <summary>
    /// Set by the cancel menu item and read in `_boxForm_DragDrop` before each dropped path, so the
    /// remaining paths are skipped.
    /// </summary>
    private bool _stopped = false;

    [DllImport("user32.dll")]
    public static extern bool ReleaseCapture();
    [DllImport("user32.dll")]
    public static extern int SendMessage(IntPtr hWnd,
        int Msg, int wParam, int lParam);
    /// <summary>
    /// Called with -1 for both sizes, this asks Windows to trim the process working set.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern int SetProcessWorkingSetSize(IntPtr hProcess,
      int dwMinimumWorkingSetSize, int dwMaximumWorkingSetSize);

    /// <summary>
    /// Pixel gap that `SetBoxLocation` leaves between the bottom of the box image and the top of
    /// the progress label.
    /// </summary>
    private const int BOX_LABEL_BUFFER = 5;

    private const int BOX_X = 15;
    private const int BOX_Y = 0;

    private TangoDropBoxFtp _ftp;
    /// <summary>
    /// Reference point against which `_boxForm_MouseMove` measures its 4-pixel drag threshold.
    /// </summary>
    private Point _mousePoint;

    private const int ACCOUNT_LABEL_X = 8;
    private const int ACCOUNT_LABEL_Y = 116;
    private AccountLabel _accountLabel = new AccountLabel();

    private const int ACCOUNT_MENU_INDEX = 2;

    /// <summary>
    /// Source of preferences, the account manager and the account-in-use check; the `Picture`
    /// setter and `SetBoxLocation` read it, so it must be assigned before either runs.
    /// </summary>
    private TangoNotifyForm mainForm;

    private MenuItem aboutMenuItem;
    private MenuItem tryTangoMenuItem;
    private MenuItem menuItem4;
    private MenuItem autoSetupMenuItem;
    private MenuItem resumeMenuItem;
    private MenuItem overwriteMenuItem;
    private MenuItem askMenuItem;
    private MenuItem transferResumeMenuItem;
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
    private MenuItem menuItem3;
    private MenuItem cancelMenuItem;
    private MenuItem cancelSeparator;
    private MenuItem blueColorMenuItem;
    private ContextMenu contextMenu1;
    private MenuItem _closeMenuItem;
    private MenuItem _accountMenuItem;
    private MenuItem menuItem2;
    private MenuItem colorMenuItem;
    private MenuItem neutralColorMenuItem;
    private MenuItem greenColorMenuItem;
    private MenuItem redColorMenuItem;
    private MenuItem yellowColorMenuItem;
    private MenuItem purpleColorMenuItem;

    private const int PROGRESS_LABEL_X = 8;
    /// <summary>
    /// The constructor adds the account label's height minus 2 to this value; for example, a label
    /// 20 pixels tall puts the progress label at Y = 114 + 20 - 2 = 132.
    /// </summary>
    private const int PROGRESS_LABEL_Y = 114;

    public TangoDropBox(TangoNotifyForm main)
    {
      InitializeComponent();

      mainForm = main;
      // The form is only a host for the labels, so it stays off the taskbar.
      this.ShowInTaskbar = false;

      // The box form is a separate top-level window, so it has to be repositioned each time this
      // form moves.
      this.LocationChanged += new System.EventHandler(TangoDropBox_LocationChanged);
      this.Load += new System.EventHandler(TangoDropBox_Load);
      
      _accountLabel.Location = new Point(ACCOUNT_LABEL_X, ACCOUNT_LABEL_Y);
      this.Controls.Add(_accountLabel);

      _progressLabel.Location = new Point(PROGRESS_LABEL_X, PROGRESS_LABEL_Y 
        + _accountLabel.Height-2);
      // Stays hidden until `Progress` is set to true by a drop.
      _progressLabel.Hide();
      this.Controls.Add(_progressLabel);

      // Ownership keeps the box window above this form and ties it to this form's lifetime.
      _boxForm.Owner = this;
      _boxForm.MouseDown += new MouseEventHandler(_boxForm_MouseDown);
      _boxForm.MouseUp += new MouseEventHandler(_boxForm_MouseUp);
      _boxForm.MouseMove += new MouseEventHandler(_boxForm_MouseMove);

      // The labels use the same four drag handlers below, so a drop on any visible part of the
      // widget behaves the same way.
      _boxForm.AllowDrop = true;
      _boxForm.DragEnter += new DragEventHandler(_boxForm_DragEnter);
      _boxForm.DragOver += new DragEventHandler(_boxForm_DragOver);
      _boxForm.DragLeave += new EventHandler(_boxForm_DragLeave);
      _boxForm.DragDrop += new DragEventHandler(_boxForm_DragDrop);
      _boxForm.Show();

      _accountLabel.DragEnter += new DragEventHandler(_boxForm_DragEnter);
      _accountLabel.DragOver += new DragEventHandler(_boxForm_DragOver);
      _accountLabel.DragLeave += new EventHandler(_boxForm_DragLeave);
      _accountLabel.DragDrop += new DragEventHandler(_boxForm_DragDrop);

      _progressLabel.DragEnter += new DragEventHandler(_boxForm_DragEnter);
      _progressLabel.DragOver += new DragEventHandler(_boxForm_DragOver);
      _progressLabel.DragLeave += new EventHandler(_boxForm_DragLeave);
      _progressLabel.DragDrop += new DragEventHandler(_boxForm_DragDrop);

      // Created with this form; its `MainForm` is assigned again in `TangoDropBox_Load`.
      _ftp = new TangoDropBoxFtp(this);

      // Only five colour items are wired here; the neutral item's click is wired in
      // `InitializeComponent`.
      blueColorMenuItem.Click += new EventHandler(colorMenuItem_Click);
      greenColorMenuItem.Click += new EventHandler(colorMenuItem_Click);
      redColorMenuItem.Click += new EventHandler(colorMenuItem_Click);
      yellowColorMenuItem.Click += new EventHandler(colorMenuItem_Click);
      purpleColorMenuItem.Click += new EventHandler(colorMenuItem_Click);

      // The account submenu is rebuilt each time the menu opens.
      contextMenu1.Popup += new EventHandler(contextMenu1_Popup);
      this.Closing += new CancelEventHandler(TangoDropBox_Closing);

      // This must run after the progress label is placed and `mainForm` is set, because it sets
      // `Picture`, which positions the box from the label's Y and reads the preferences. `acct` is
      // still null at this point, so no account colour is written.
      Color("Neutral");

      //Omit tryTango menu item if Tango FTP not installed
      string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
      programFiles += "\\Selnodor\\Tango FTP\\Tango FTP.exe";
      // The menu item is shown only when the companion executable is not found under Program
      // Files.
      tryTangoMenuItem.Visible = !File.Exists(programFiles);
    }

    public Bitmap Picture
    {
      get 
      {
        return _picture; 
      }
      set
      {
        // Each assignment creates a new square bitmap with a side equal to `Preferences.Size`,
        // moves the box, and pushes the bitmap to the layered window. Opacity is expected in the
        // range 0 to 1; for example, 0.8 becomes byte 204. `Convert.ToByte` throws on results
        // outside 0–255.
        _picture = value;
        Bitmap temp = new Bitmap(_picture, 
          new Size(mainForm.PreferencesManager.Preferences.Size, 
            mainForm.PreferencesManager.Preferences.Size));
        SetBoxLocation();

        byte opacity = Convert.ToByte(
          mainForm.PreferencesManager.Preferences.Opacity * 255);

        _boxForm.SetBitmap(temp, opacity); 
      }
    }

    private void _boxForm_MouseUp(object sender, MouseEventArgs e)
    {
      // Only right clicks open the menu, and only when the point lies within this form's client
      // rectangle; the point is used relative to this form.
      if (e.Button == MouseButtons.Right)
      {
        Point p = new Point(e.X, e.Y);
        if (ClientRectangle.Contains(p))
        {
          contextMenu1.Show(this, p);
        }
      }      
    }

    private void _boxForm_MouseMove(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        Point p = new Point(e.X, e.Y);
        int deltaX = Math.Abs(p.X - _mousePoint.X);
        int deltaY = Math.Abs(p.Y - _mousePoint.Y);

        // Dragging starts only after the pointer moves more than 4 pixels on either axis; for
        // example, moving from (10,10) to (13,15) gives deltaY 5 and starts a move. Mouse capture
        // is released first so Windows can take over. The message goes to this form's handle, so
        // this form moves and `LocationChanged` brings the box along.
        if ((deltaX > 4) || (deltaY > 4))
        {
          if ((e.Button == MouseButtons.Left) && (!mainForm.PreferencesManager.Preferences.LockPosition))
          {
            TangoDropBox.ReleaseCapture();
            TangoDropBox.SendMessage(this.Handle, TangoDropBox.WM_NCLBUTTONDOWN, TangoDropBox.HTCAPTION, 0);          
          }
        }        
      }
    }

    private void _boxForm_MouseLeave(object sender, EventArgs e)
    {
      Picture = _closed;
    }


    private void _boxForm_DragEnter(object sender, DragEventArgs e)
    {
      // A file list is accepted only once an account is set; otherwise `None` shows the no-drop
      // cursor and the drop event is not raised for this target.
      if ((e.Data.GetDataPresent(DataFormats.FileDrop)) && (accountSet))
      {
        e.Effect = DragDropEffects.Move;
      }
      else
      {
        e.Effect = DragDropEffects.None;
      }
    }

    private void _boxForm_DragOver(object sender, DragEventArgs e)
    {
      if ((e.Data.GetDataPresent(DataFormats.FileDrop)) && (accountSet))
      {
        e.Effect = DragDropEffects.Move;
        // Repeats on every `DragOver` event, so the open image is rescaled and redrawn while the
        // drag stays over the widget.
        Picture = _open;
      }
    }

    private void _boxForm_DragLeave(object sender, EventArgs e)
    {
      // Restores the closed image when a drag leaves without dropping.
      Picture = _closed;
    }

    private void TangoDropBox_LocationChanged(object sender, EventArgs e)
    {
      SetBoxLocation();
    }

    private void SetBoxLocation()
    {
      /*
       * When the Box is smaller then 128 x 128, the actual image in the png file
       *   is sort of off-center, so we account for that by shifting it to the left
       *   and down a little bit.
       */
      double delta = Math.Abs(mainForm.PreferencesManager.Preferences.Size - 128);
      // The box is raised by one sixteenth of its size difference from 128. For Size 64, delta is
      // 64 and the shift is 4 pixels; for Size 120, 0.0625 * 8 = 0.5, which `Convert.ToInt32`
      // rounds to even, giving 0.
      int dothis = Convert.ToInt32(0.0625 * delta);

      // The form has no border, so client offsets add directly to its screen location. For Size 64
      // in the 158-pixel-wide client area, X = (158 - 64) / 2 + 2 = 49.
      int loc_x = (this.ClientRectangle.Width - mainForm.PreferencesManager.Preferences.Size) / 2 + 2; //bump over to the right a bit
      int loc_y = _progressLabel.Location.Y - mainForm.PreferencesManager.Preferences.Size - BOX_LABEL_BUFFER - dothis; //shift down a bit, because it's off-centered anyway
      _boxForm.Location = new Point(this.Location.X + loc_x, this.Location.Y + loc_y);
    }

    private void TangoDropBox_Load(object sender, EventArgs e)
    {
      // Trims memory once the form has loaded.
      this.SetProcessWorkingSetSize();

      //certain things have to be initialized here because the MainForm
      //hasn't been set by the time the constructor runs
      this._ftp.MainForm = this;
    } 

    public void SetProcessWorkingSetSize()
    {
      // Any failure here is swallowed, so trimming never interrupts the caller.
      try
      {
        Process myself = Process.GetCurrentProcess();
        SetProcessWorkingSetSize(myself.Handle, -1, -1);
      }
      catch
      {}
    }

    private void _boxForm_DragDrop(object sender, DragEventArgs e)
    {
      if ((e.Data.GetDataPresent(DataFormats.FileDrop)) && (accountSet))
      {
        // The lid closes before connecting. If `Connect` returns false, nothing is uploaded and
        // progress stays hidden.
        Picture = _closed; 

        if (_ftp.Connect())
        {
          // Showing progress also hides the transfer-setting submenus until `Progress` is set to
          // false.
          Progress = true;
          _stopped = false;

          // With autoConvert false, the raw file-drop list is read as an array of full paths, in
          // the order they were dropped.
          String[] toSend = (String[])e.Data.GetData(DataFormats.FileDrop, false);

          foreach (String filepath in toSend)
          {
            if (_stopped)
            {
              break;
            }

            // Existing directories go to `UploadDirectory`, and every other path goes to
            // `UploadFile`. An `UnauthorizedAccessException` skips only that path; other
            // exceptions leave this handler.
            if (Directory.Exists(filepath))
            {
              //we're sending a whole folder
              try
              {
                _ftp.UploadDirectory(new DirectoryInfo(filepath));
              }
              catch (UnauthorizedAccessException)
              {
              }
            }
            else
            {
              try
              {
                //we're sending just a single file
                _ftp.UploadFile(new FileInfo(filepath));
              }
              catch (UnauthorizedAccessException)
              {
              }
            }
          }
        }
      }
    }

    #region Event Handlers

    private void _closeMenuItem_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    public bool Progress
    {
      get
      {
        return _progressLabel.Visible;
      }
      set
      {
        // While visible, the cancel item and its separator replace the transfer mode, type and
        // resume menus, so those settings cannot be changed mid-transfer.
        if (value == true)
        {
          _progressLabel.Show();
          cancelMenuItem.Visible = true;
          cancelSeparator.Visible = true;
          this.transferModeMenuItem.Visible = false;
          this.transferTypeMenuItem.Visible = false;
          this.transferResumeMenuItem.Visible = false;
        }
        else
        {
          _progressLabel.Hide();
          // After hiding, the label is refreshed and its counters are reset to zero so the next
          // transfer starts clean, and the working set is trimmed.
          _progressLabel.Refresh();
          _progressLabel.Percent = 0;
          _progressLabel.Total = 0;
          _progressLabel.Current = 0;
          cancelMenuItem.Visible = false;
          cancelSeparator.Visible = false;
          this.transferModeMenuItem.Visible = true;
          this.transferTypeMenuItem.Visible = true;
          this.transferResumeMenuItem.Visible = true;

          this.SetProcessWorkingSetSize();
        }
      }
    }

    /// <summary>
    /// This property and the two below forward straight to the progress label without any checks.
    /// </summary>
    public int Total
    {
      get
      {
        return _progressLabel.Total;
      }
      set
      {
        _progressLabel.Total = value;
      }
    }

    public int Current
    {
      get
      {
        return _progressLabel.Current;
      }
      set
      {
        _progressLabel.Current = value;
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
        _progressLabel.Percent = value;
      }
    }

    public void Redraw()
    {
      // Reassigning the same bitmap rescales and repositions it, so changed Size or Opacity
      // preferences take effect.
      Picture = _picture;
    }

    /// <summary>
    /// Hides both this window and the transparent window
    /// </summary>
    public void Disappear()
    {
      this.Hide();
      _boxForm.Hide();
    }

    /// <summary>
    /// Shows both this window and the transparent window
    /// </summary>
    public void Reappear()
    {
      this.Show();
      _boxForm.Show();
      // Brings this form to the foreground after both windows are shown.
      this.Activate();
    }

    private void colorMenuItem_Click(object sender, EventArgs e)
    {
      MenuItem indicator = (MenuItem) sender;
      // The item's text is used as the colour name, so menu texts must match the case labels in
      // `Color`. When an account is loaded, `Color` also stores the choice on it.
      Color(indicator.Text);
      // All six items are cleared and then only the sender is checked, giving radio-button
      // behaviour.
      neutralColorMenuItem.Checked = false;
      blueColorMenuItem.Checked = false;
      greenColorMenuItem.Checked = false;
      redColorMenuItem.Checked = false;
      yellowColorMenuItem.Checked = false;
      purpleColorMenuItem.Checked = false;
      indicator.Checked = true;
    }

    public void RandomColor()
    {
      System.Random r = new Random();
      // `Next(0, 6)` returns 0 through 5, one value per colour item.
      int num = r.Next(0, 6);

      switch (num)
      {
        case 0:
          neutralColorMenuItem.PerformClick();
          break;
        case 1:
          blueColorMenuItem.PerformClick();
          break;
        case 2:
          greenColorMenuItem.PerformClick();
          break;
        case 3:
          redColorMenuItem.PerformClick();
          break;
        case 4:
          yellowColorMenuItem.PerformClick();
          break;
        case 5:
          purpleColorMenuItem.PerformClick();
          break;
        default:
          neutralColorMenuItem.PerformClick();
          break;
      }
    }

    public void SetColor(string color)
    {
      // Selecting through `PerformClick` updates the check marks as well as the images.
      // Unrecognised names, including null, fall back to Neutral.
      switch (color)
      {
        case "Neutral":
          neutralColorMenuItem.PerformClick();
          break;
        case "Blue":
          blueColorMenuItem.PerformClick();
          break;
        case "Green":
          greenColorMenuItem.PerformClick();
          break;
        case "Red":
          redColorMenuItem.PerformClick();
          break;
        case "Yellow":
          yellowColorMenuItem.PerformClick();
          break;
        case "Purple":
          purpleColorMenuItem.PerformClick();
          break;
        default:
          neutralColorMenuItem.PerformClick();
          break;
      }
    }

    private void Color(string color)
    {
      // The colour is stored on the account before the images change, so each menu choice persists
      // per account.
      if (acct != null)
      {
        acct.Color = color;
      }

      Assembly assembly = Assembly.GetExecutingAssembly();

      // Each colour loads a closed and open PNG pair from embedded resources; unknown names load
      // the neutral pair.
      switch (color)
      {
        case "Neutral":
          _closed = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedNeutral.png"));
          _open = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenNeutral.png"));
          break;
        case "Blue":
          _closed = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedBlue.png"));
          _open = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenBlue.png"));
          break;
        case "Green":
          _closed = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedGreen.png"));
          _open = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenGreen.png"));
          break;
        case "Red":
          _closed = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedRed.png"));
          _open = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenRed.png"));
          break;
        case "Yellow":
          _closed = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedYellow.png"));
          _open = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenYellow.png"));
          break;
        case "Purple":
          _closed = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedPurple.png"));
          _open = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenPurple.png"));
          break;
        default:
          _closed = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxClosedNeutral.png"));
          _open = (Bitmap) Bitmap.FromStream(assembly.GetManifestResourceStream("Selnodor.TangoDropBox.DropboxOpenNeutral.png"));
          break;
      }
      // Shows the new closed image at once and then trims memory freed by the previous bitmaps.
      Picture = _closed;
      this.SetProcessWorkingSetSize();
    }

    private void _manageMenuItem_Click(object sender, EventArgs e)
    {
      ManageAccounts();
    }

    public void ManageAccounts()
    {
      mainForm.ManageAccounts();
    }

    public void SetupAccountMenuItems()
    {
      // Index 2 is where `InitializeComponent` places the account submenu; the cancel item and
      // separator occupy 0 and 1 even while hidden. The rebuilt submenu holds the manage item, a
      // separator, then one item per account nickname, disabled when `mainForm` reports that
      // account as in use.
      contextMenu1.MenuItems.RemoveAt(2);
      _accountMenuItem = new MenuItem();
      _accountMenuItem.Text = "Accounts/Preferences";

      int index = 0;
      _accountMenuItem.MenuItems.Add(index++, _manageMenuItem);
      _accountMenuItem.MenuItems.Add(index++, menuItem3);

      foreach (TangoDropBoxAccount account in mainForm.AccountManager.Accounts)
      {
        MenuItem am = new MenuItem(account.Nickname);
        am.Click += new EventHandler(item_Click);
        am.Enabled = !mainForm.AccountInUse(account.Nickname);

        _accountMenuItem.MenuItems.Add(index++, am);
      }
      contextMenu1.MenuItems.Add(2, _accountMenuItem);
    }

    
    private void item_Click(object sender, EventArgs e)
    {
      // The clicked item's text is an account nickname and is passed on as the account name.
      SetAccount(((MenuItem)sender).Text);
    }

    public void SetLocation()
    {
      if (acct != null)
      {
        // A saved location equal to `Point.Empty` (0,0) is treated as unset and leaves the form
        // where it is.
        if (!acct.Location.IsEmpty)
        {
          this.Location = acct.Location;
        }
      }
    }
    public void SetAccount(string name)
    {
      // The rename handler is detached from the previous account so only the current account's
      // renames update the label.
      if (acct != null)
      {
        acct.AccountNameChanged -= new AccountNameChangedHandler(acct_AccountNameChanged);
      }

      try
      {
        // Any exception from the lookup or the steps after it is ignored, and the steps already
        // run stay in effect.
        acct = mainForm.AccountManager.GetAccount(name);
        _accountLabel.Nickname = acct.Nickname;
        _ftp.Account = acct;
        accountSet = true;
        acct.AccountNameChanged += new AccountNameChangedHandler(acct_AccountNameChanged);
        // The transfer submenus start hidden and first appear once an account loads.
        this.transferTypeMenuItem.Visible = true;
        this.transferModeMenuItem.Visible = true;
        this.transferResumeMenuItem.Visible = true;

        SetColor(acct.Color);

        // Each click handler acts only when its item is not already checked, so an item that
        // already matches changes nothing. Transfer type values other than the three listed leave
        // the menu unchanged.
        switch (acct.TransferType)
        {
          case "Auto":
            autoMenuItem.PerformClick();
            break;
          case "Ascii":
            asciiMenuItem.PerformClick();
            break;
          case "Binary":
            binaryMenuItem.PerformClick();
            break;
        }

        if (acct.Passive)
        {
          passiveMenuItem.PerformClick();
        }
        else
        {
          activeMenuItem.PerformClick();
        }

        SetResume(acct.Resume);
      }
      catch 
      {
      }
    }

    public void SetResume(string resume)
    {
      // Requires a loaded account. The value is stored before the click, and any value other than
      // "resume" or "overwrite" selects Ask.
      acct.Resume = resume;
      switch (resume)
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

    private void contextMenu1_Popup(object sender, EventArgs e)
    {
      // While a transfer runs, the account submenu is hidden; the next rebuild after the transfer
      // creates a new, visible one.
      if (!Transfering)
      {
        SetupAccountMenuItems();
      }
      else
      {
        _accountMenuItem.Visible = false;
      }
    }

    public bool Transfering
    {
      get
      {
        return _ftp.Transfering;
      }
    }


    #region DELEGATES

    private void acct_AccountNameChanged(object sender, AccountNameChangedEventArgs e)
    {
      // Keeps the label in step when the current account is renamed.
      _accountLabel.Nickname = e.NewName;
    }

    #endregion

    private void cancelMenuItem_Click(object sender, EventArgs e)
    {
      // Stops the drop loop before its next path and hides progress before asking the FTP helper
      // to cancel.
      _stopped = true;
      this.Progress = false;
      _ftp.Cancel();
    }

    private void passiveMenuItem_Click(object sender, EventArgs e)
    {
      // Transfer mode is applied to `_ftp` only and is not written to the account here.
      if (passiveMenuItem.Checked == false)
      {
        //Passive = true
        this._ftp.Passive = true;
        passiveMenuItem.Checked = true;
        activeMenuItem.Checked = false;
      }
    }

    private void activeMenuItem_Click(object sender, EventArgs e)
    {
      if (activeMenuItem.Checked == false)
      {
        //Passive != true
        this._ftp.Passive = false;
        passiveMenuItem.Checked = false;
        activeMenuItem.Checked = true;
      }
    }

    private void autoMenuItem_Click(object sender, EventArgs e)
    {
      if (autoMenuItem.Checked == false)
      {
        // Requires a loaded account; the transfer menus stay hidden until `SetAccount` shows them.
        acct.TransferType = "Auto";

        autoMenuItem.Checked = true;
        asciiMenuItem.Checked = false;
        binaryMenuItem.Checked = false;
      }
    }

    private void asciiMenuItem_Click(object sender, EventArgs e)
    {
      if (asciiMenuItem.Checked == false)
      {
        acct.TransferType = "Ascii";

        autoMenuItem.Checked = false;
        asciiMenuItem.Checked = true;
        binaryMenuItem.Checked = false;
      }
    }

    private void binaryMenuItem_Click(object sender, EventArgs e)
    {
      if (binaryMenuItem.Checked == false)
      {
        acct.TransferType = "Binary";

        autoMenuItem.Checked = false;
        asciiMenuItem.Checked = false;
        binaryMenuItem.Checked = true;
      }
    }

    #endregion

    private void randomColorMenuItem_Click(object sender, EventArgs e)
    {
      RandomColor();
    }

    public TangoNotifyForm MainForm
    {
      get
      {
        return mainForm;
      }
    }

    public TangoDropBoxAccount Account
    {
      get
      {
        return acct;
      }
    }

    private void TangoDropBox_Closing(object sender, CancelEventArgs e)
    {
      //if an account is loaded, save the location
      if (acct != null)
      {
        // Only copies the position into the account object; this handler does not save it anywhere
        // else.
        acct.Location = this.Location;
      }
    }

    private void lockPositionMenuItem_Click(object sender, EventArgs e)
    {
    }    


    private void tryTangoMenuItem_Click(object sender, EventArgs e)
    {
      // Opens a web address through the shell's default handler.
      Process.Start("http://www.product-site.example");
    }

    private void aboutMenuItem_Click(object sender, EventArgs e)
    {
      TangoAboutBox about = new TangoAboutBox();
      // The about box opens modelessly.
      about.Show();
    }

    private void autoSetupMenuItem_Click(object sender, EventArgs e)
    {
      this.mainForm.PreferencesManager.ManageAsciiTypes();
    }

    private void resumeMenuItem_Click(object sender, EventArgs e)
    {
      if (!this.resumeMenuItem.Checked)
      {
        // Each resume choice is written to both the account and the FTP helper. Ask stores the
        // same value that `SetResume` maps back to Ask.
        this.acct.Resume = "resume";
        this._ftp.AlwaysTakeAction = "resume";
        this.resumeMenuItem.Checked = true;
        this.overwriteMenuItem.Checked = false;
        this.askMenuItem.Checked = false;
      }
    }

    private void overwriteMenuItem_Click(object sender, EventArgs e)
    {
      if (!this.overwriteMenuItem.Checked)
      {
        this.acct.Resume = "overwrite";
        this._ftp.AlwaysTakeAction = "overwrite";
        this.resumeMenuItem.Checked = false;
        this.overwriteMenuItem.Checked = true;
        this.askMenuItem.Checked = false;
      }
    }

    private void askMenuItem_Click(object sender, EventArgs e)
    {
      if (!this.askMenuItem.Checked)
      {
        this.acct.Resume = "";
        this._ftp.AlwaysTakeAction = "";
        this.resumeMenuItem.Checked = false;
        this.overwriteMenuItem.Checked = false;
        this.askMenuItem.Checked = true;
      }
    }

#region WinForms Component Designer

    /// <summary>
    /// Builds the context menu in index order: cancel, separator, accounts, colour, transfer mode,
    /// type, resume, separator, companion link, about, close. Neutral, Passive and Auto start
    /// checked. The form is 158 by 160 pixels, borderless and topmost, and its DimGray background
    /// matches the transparency key so only the labels show.
    /// </summary>
    private void InitializeComponent()
    {
      this.contextMenu1 = new System.Windows.Forms.ContextMenu();
      this.cancelMenuItem = new System.Windows.Forms.MenuItem();
      this.cancelSeparator = new System.Windows.Forms.MenuItem();
      this._accountMenuItem = new System.Windows.Forms.MenuItem();
      this._manageMenuItem = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.colorMenuItem = new System.Windows.Forms.MenuItem();
      this.randomColorMenuItem = new System.Windows.Forms.MenuItem();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.neutralColorMenuItem = new System.Windows.Forms.MenuItem();
      this.blueColorMenuItem = new System.Windows.Forms.MenuItem();
      this.greenColorMenuItem = new System.Windows.Forms.MenuItem();
      this.redColorMenuItem = new System.Windows.Forms.MenuItem();
      this.yellowColorMenuItem = new System.Windows.Forms.MenuItem();
      this.purpleColorMenuItem = new System.Windows.Forms.MenuItem();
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
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.tryTangoMenuItem = new System.Windows.Forms.MenuItem();
      this.aboutMenuItem = new System.Windows.Forms.MenuItem();
      this._closeMenuItem = new System.Windows.Forms.MenuItem();
      this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				  this.cancelMenuItem,
																				  this.cancelSeparator,
																				  this._accountMenuItem,
																				  this.colorMenuItem,
																				  this.transferModeMenuItem,
																				  this.transferTypeMenuItem,
																				  this.transferResumeMenuItem,
																				  this.menuItem2,
																				  this.tryTangoMenuItem,
																				  this.aboutMenuItem,
																				  this._closeMenuItem});
      this.cancelMenuItem.Index = 0;
      this.cancelMenuItem.Text = "Cancel Transfer";
      this.cancelMenuItem.Visible = false;
      this.cancelMenuItem.Click += new System.EventHandler(this.cancelMenuItem_Click);
      this.cancelSeparator.Index = 1;
      this.cancelSeparator.Text = "-";
      this.cancelSeparator.Visible = false;
      this._accountMenuItem.Index = 2;
      this._accountMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this._manageMenuItem,
																					  this.menuItem3});
      this._accountMenuItem.Text = "Accounts/Preferences";
      this._manageMenuItem.Index = 0;
      this._manageMenuItem.Text = "Manage Accounts/Preferences";
      this._manageMenuItem.Click += new System.EventHandler(this._manageMenuItem_Click);
      this.menuItem3.Index = 1;
      this.menuItem3.Text = "-";
      this.colorMenuItem.Index = 3;
      this.colorMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.randomColorMenuItem,
																					this.menuItem1,
																					this.neutralColorMenuItem,
																					this.blueColorMenuItem,
																					this.greenColorMenuItem,
																					this.redColorMenuItem,
																					this.yellowColorMenuItem,
																					this.purpleColorMenuItem});
      this.colorMenuItem.Text = "Color";
      this.randomColorMenuItem.Index = 0;
      this.randomColorMenuItem.Text = "Random";
      this.randomColorMenuItem.Click += new System.EventHandler(this.randomColorMenuItem_Click);
      this.menuItem1.Index = 1;
      this.menuItem1.Text = "-";
      this.neutralColorMenuItem.Checked = true;
      this.neutralColorMenuItem.Index = 2;
      this.neutralColorMenuItem.RadioCheck = true;
      this.neutralColorMenuItem.Text = "Neutral";
      this.neutralColorMenuItem.Click += new System.EventHandler(this.colorMenuItem_Click);
      this.blueColorMenuItem.Index = 3;
      this.blueColorMenuItem.RadioCheck = true;
      this.blueColorMenuItem.Text = "Blue";
      this.greenColorMenuItem.Index = 4;
      this.greenColorMenuItem.RadioCheck = true;
      this.greenColorMenuItem.Text = "Green";
      this.redColorMenuItem.Index = 5;
      this.redColorMenuItem.RadioCheck = true;
      this.redColorMenuItem.Text = "Red";
      this.yellowColorMenuItem.Index = 6;
      this.yellowColorMenuItem.RadioCheck = true;
      this.yellowColorMenuItem.Text = "Yellow";
      this.purpleColorMenuItem.Index = 7;
      this.purpleColorMenuItem.RadioCheck = true;
      this.purpleColorMenuItem.Text = "Purple";
      this.transferModeMenuItem.Index = 4;
      this.transferModeMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.activeMenuItem,
																						  this.passiveMenuItem});
      this.transferModeMenuItem.Text = "Transfer Mode";
      this.transferModeMenuItem.Visible = false;
      this.activeMenuItem.Index = 0;
      this.activeMenuItem.RadioCheck = true;
      this.activeMenuItem.Text = "Active";
      this.activeMenuItem.Click += new System.EventHandler(this.activeMenuItem_Click);
      this.passiveMenuItem.Checked = true;
      this.passiveMenuItem.Index = 1;
      this.passiveMenuItem.RadioCheck = true;
      this.passiveMenuItem.Text = "Passive";
      this.passiveMenuItem.Click += new System.EventHandler(this.passiveMenuItem_Click);
      this.transferTypeMenuItem.Index = 5;
      this.transferTypeMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.autoMenuItem,
																						  this.asciiMenuItem,
																						  this.binaryMenuItem,
																						  this.menuItem4,
																						  this.autoSetupMenuItem});
      this.transferTypeMenuItem.Text = "Trasfer Type";
      this.transferTypeMenuItem.Visible = false;
      this.autoMenuItem.Checked = true;
      this.autoMenuItem.Index = 0;
      this.autoMenuItem.RadioCheck = true;
      this.autoMenuItem.Text = "Auto";
      this.autoMenuItem.Click += new System.EventHandler(this.autoMenuItem_Click);
      this.asciiMenuItem.Index = 1;
      this.asciiMenuItem.RadioCheck = true;
      this.asciiMenuItem.Text = "Ascii";
      this.asciiMenuItem.Click += new System.EventHandler(this.asciiMenuItem_Click);
      this.binaryMenuItem.Index = 2;
      this.binaryMenuItem.RadioCheck = true;
      this.binaryMenuItem.Text = "Binary";
      this.binaryMenuItem.Click += new System.EventHandler(this.binaryMenuItem_Click);
      this.menuItem4.Index = 3;
      this.menuItem4.Text = "-";
      this.autoSetupMenuItem.Index = 4;
      this.autoSetupMenuItem.Text = "Auto Setup";
      this.autoSetupMenuItem.Click += new System.EventHandler(this.autoSetupMenuItem_Click);
      this.transferResumeMenuItem.Index = 6;
      this.transferResumeMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.resumeMenuItem,
																							this.overwriteMenuItem,
																							this.askMenuItem});
      this.transferResumeMenuItem.Text = "Transfer Resume";
      this.transferResumeMenuItem.Visible = false;
      this.resumeMenuItem.Index = 0;
      this.resumeMenuItem.RadioCheck = true;
      this.resumeMenuItem.Text = "Resume";
      this.resumeMenuItem.Click += new System.EventHandler(this.resumeMenuItem_Click);
      this.overwriteMenuItem.Index = 1;
      this.overwriteMenuItem.RadioCheck = true;
      this.overwriteMenuItem.Text = "Overwrite";
      this.overwriteMenuItem.Click += new System.EventHandler(this.overwriteMenuItem_Click);
      this.askMenuItem.Index = 2;
      this.askMenuItem.RadioCheck = true;
      this.askMenuItem.Text = "Ask";
      this.askMenuItem.Click += new System.EventHandler(this.askMenuItem_Click);
      this.menuItem2.Index = 7;
      this.menuItem2.Text = "-";
      this.tryTangoMenuItem.Index = 8;
      this.tryTangoMenuItem.Text = "Try Tango FTP";
      this.tryTangoMenuItem.Click += new System.EventHandler(this.tryTangoMenuItem_Click);
      this.aboutMenuItem.Index = 9;
      this.aboutMenuItem.Text = "About Tango Drop Box";
      this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
      this._closeMenuItem.Index = 10;
      this._closeMenuItem.Text = "Close";
      this._closeMenuItem.Click += new System.EventHandler(this._closeMenuItem_Click);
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
    }
#endregion
  }
}
