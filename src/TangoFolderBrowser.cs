/*
 * Shows a modal dialog for choosing a folder on an FTP server through a Rebex Ftp session. The
 * constructor stacks the image buttons down the left edge and stores the connection settings. On
 * the first activation, the form connects, logs in and lists the starting folder, and it closes
 * itself if the connect or the login fails. User actions go through OpenFolder and then
 * ChangeDirectory, which lists only subfolders and leaves the server's current directory equal to
 * the path field. FolderPath turns that path and the selected row into the result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Rebex.Net;

namespace Selnodor.TangoDropBox
{
	public class TangoFolderBrowser : System.Windows.Forms.Form
	{
		private Selnodor.TangoDropBox.TangoFolderBrowserView browserView;
		private Selnodor.TangoDropBox.TangoButton upFolderButton;
		private Selnodor.TangoDropBox.TangoButton refreshButton;
		private const int BUTTON_TOP_BUFFER = 20;
		private const int BUTTON_LEFT_BUFFER = 18;
		private const int BUTTON_BETWEEN_BUFFER = 12;
		private Selnodor.TangoDropBox.TangoButton newFolderButton;
		private Selnodor.TangoDropBox.TangoButton adButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private const int AD_BUTTON_LEFT_BUFFER = 54;
		private const int AD_BUTTON_TOP_BUFFER = 46;
		private string address;
		private string username;
		private string password;
		private string port;
		private string path;
		private Rebex.Net.Ftp ftp;
		private TangoDirectoryHeader header;
		private System.Windows.Forms.Form parentForm;
		/// <summary>
		/// Activated fires each time the form regains focus, so this flag keeps the connect and
		/// login sequence to a single run.
		/// </summary>
		private bool firstTime = true;

		public TangoFolderBrowser(string address, string username, string password, string port, string path, Form parentForm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			browserView.SetExStyles();
			
			upFolderButton = new TangoButton(new Bitmap(this.GetType(), "upfolderActive.png"),new Bitmap(this.GetType(), "upfolderInactive.png"),new Bitmap(this.GetType(), "upfolderClick.png"), new Bitmap(this.GetType(), "upfolderOver.png"),"upFolder",true,new ClickEvent(button_click));
			// Buttons are stacked downward: each top is the previous top plus its height plus 12,
			// so with 32-pixel buttons the tops are 20, 64 and 108.
			int y = BUTTON_TOP_BUFFER;
			upFolderButton.Location = new Point(BUTTON_LEFT_BUFFER, y);
			this.Controls.Add(upFolderButton);
						
			refreshButton = new TangoButton(new Bitmap(this.GetType(), "refreshActive.png"),new Bitmap(this.GetType(), "refreshInactive.png"),new Bitmap(this.GetType(), "refreshClick.png"), new Bitmap(this.GetType(), "refreshOver.png"),"refresh",true,new ClickEvent(button_click));
			y += upFolderButton.Height + BUTTON_BETWEEN_BUFFER;
			refreshButton.Location = new Point(BUTTON_LEFT_BUFFER, y);
			this.Controls.Add(refreshButton);

			newFolderButton = new TangoButton(new Bitmap(this.GetType(), "newfolderActive.png"),new Bitmap(this.GetType(), "newfolderInactive.png"),new Bitmap(this.GetType(), "newfolderClick.png"), new Bitmap(this.GetType(), "newfolderOver.png"),"newFolder",true,new ClickEvent(button_click));
			y += refreshButton.Height + BUTTON_BETWEEN_BUFFER;
			newFolderButton.Location = new Point(BUTTON_LEFT_BUFFER, y);
			this.Controls.Add(newFolderButton);

			adButton = new TangoButton(TangoNotifyForm.AdLoader.BrowseButtonInfo.Active,
			                           TangoNotifyForm.AdLoader.BrowseButtonInfo.InActive,
			                           TangoNotifyForm.AdLoader.BrowseButtonInfo.Click, 
			                           TangoNotifyForm.AdLoader.BrowseButtonInfo.Over,
			                           TangoNotifyForm.AdLoader.BrowseButtonInfo.Name,true,new ClickEvent(button_click));

			CalculateAdButtonLocation();			

			ToolTip tip = new ToolTip();
			tip.AutoPopDelay = 5000;
			tip.InitialDelay = 1000;
			tip.ReshowDelay = 500;
			tip.ShowAlways = true;
			tip.SetToolTip(upFolderButton,"Up Folder");
			tip.SetToolTip(refreshButton,"Refresh");
			tip.SetToolTip(newFolderButton,"New Folder");

			browserView.SelectedIndexChanged += new System.EventHandler(this.browserView_SelectedIndexChanged);

			this.address = address;
			this.username = username;
			this.password = password;
			this.path = path;
			this.port = port;
			this.parentForm = parentForm;
			// Connecting waits for the first Activated event instead of running here, so the form
			// is already on screen when progress text and error dialogs appear.
			this.Activated += new EventHandler(TangoFolderBrowser_Activated);

		}

		private void TangoFolderBrowser_Activated(object sender, EventArgs e)
		{
			if(firstTime)
			{
				firstTime = false;
				// The controls stay disabled while the session is opened, so no click can reach
				// the ftp field before it exists.
				EnableButtons(false);
				
				// Connect and Login show their own error dialog before returning false, so closing
				// here needs no further message.
				if(!Connect()){
					Close();
					return;
				}

				if(!Login()){
					Close();
					return;
				}

				// If the starting path cannot be opened, the login folder is listed instead and the
				// buttons are still enabled, so the user can refresh or move up.
				try{
					ChangeDirectory(path);
				}
				catch{
					OpenFolder(null);
				}

				EnableButtons(true);

			}
		}

		private void EnableButtons(bool enable)
		{
			browserView.Enabled = enable;
			upFolderButton.Active = enable;
			refreshButton.Active = enable;
			newFolderButton.Active = enable;
			okButton.Enabled = enable;
			cancelButton.Enabled = enable;
			// Refresh repaints the controls at once, because the FTP calls that follow block the
			// UI thread and would otherwise delay the change.
			Refresh();
		}

		private void CalculateAdButtonLocation()
		{
			int x = (this.Width - adButton.Width) / 2;
			// With the list at top 40 and height 264, the ad button's top is 40 + 264 + 46 = 350,
			// and it is centered across the form's outer width.
			int y = browserView.Location.Y + browserView.Height + AD_BUTTON_TOP_BUFFER;
			adButton.Location = new Point(x,y);
		}

		public bool Connect()
		{
			header.FolderName = "Connecting...";
			try
			{
				ftp = new Rebex.Net.Ftp();
				// A port that is not numeric makes Convert.ToInt32 throw, and the bare catch
				// reports that as a connection failure.
				ftp.Connect(address, Convert.ToInt32(port));
				return true;
			}
			catch{
				TangoGenericErrorDialog error = new TangoGenericErrorDialog(this);
				error.TitleText = "FTP Connection Error";
				error.LabelText = "Could not connect to " + address + ".";
				error.ShowDialog();
				return false;
			}
		}
		

		public bool Login()
		{
			header.FolderName = "Logging In...";
			try
			{
				
				// Any exception, including a rejected password, is turned into a false result plus
				// an error dialog.
				ftp.Login(username, password);
				return true;
			}
			catch{
				TangoGenericErrorDialog error = new TangoGenericErrorDialog(this);
				error.TitleText = "FTP Login Error";
				error.LabelText = "Could not log in to " + address + ".";
				error.ShowDialog();
				return false;
			}
		}

		/// <summary>
		/// A null or empty path keeps the server's current directory, which is the login folder on
		/// the first call. FTP exceptions are not caught here and reach the caller.
		/// </summary>
		public void ChangeDirectory(string path)
		{
			//if we are starting just get the root path
			//if not change to the new path
			if(path != null && path.Length > 0)
			{
				ftp.ChangeDirectory(path);
			}
			//set current path and title
			this.path = ftp.GetCurrentDirectory();
			header.FolderName = this.path;
			//display the files and folders in this directory
			FtpList ftpList = ftp.GetList();
			browserView.Items.Clear();
			foreach(FtpItem item in ftpList)
			{
				// Plain files are skipped, so only folders can be selected.
				if(item.IsDirectory)
				{
					ListViewItem listItem = new ListViewItem(item.Name, 0);
					listItem.SubItems.Add("File Folder");
					listItem.SubItems.Add(item.Modified.ToString());
					browserView.Items.Add(listItem);
				}
			}
			// CheckUpFolder needs path to already hold the server's current directory, which the
			// assignment above ensures.
			CheckUpFolder();

		}

		/// <summary>
		/// ChangeDirectory for the user's clicks: a folder the server refuses, or a lost
		/// connection, is shown to the user.
		/// </summary>
		private void OpenFolder(string path)
		{
			try
			{
				ChangeDirectory(path);
			}
			catch (FtpException ex)
			{
				TangoGenericErrorDialog error = new TangoGenericErrorDialog(this);
				error.TitleText = "FTP Change Folder Error";
				error.LabelText = ex.Message;
				error.ShowDialog();
			}
		}

		private void CheckUpFolder()
		{
			// The parent is tested by moving there and comparing. At the root, ".." leaves the
			// directory unchanged, so the up button is disabled.
			ftp.ChangeDirectory("..");
			if(ftp.GetCurrentDirectory() != path)
			{
				upFolderButton.Active = true;
			}
			else
			{
				upFolderButton.Active = false;
			}
			// This moves back so later relative commands still start from the listed folder.
			ftp.ChangeDirectory(path);
		}

		/// <summary>
		/// Each selected name is removed relative to the current directory. A failure shows the
		/// full exception text, and the loop goes on to the next item.
		/// </summary>
		private void RemoveFolder()
		{
			foreach (ListViewItem item in browserView.SelectedItems)
			{
				try
				{
					ftp.RemoveDirectory(item.Text);
				}
				catch (FtpException ex)
				{
					TangoGenericErrorDialog error = new TangoGenericErrorDialog(this);
					error.TitleText = "FTP Remove Folder Error";
					error.LabelText = ex.ToString();
					error.ShowDialog();
				}
			}		
		}

		private void NewFolder(string name)
		{
			try
			{
				// The folder is created inside the current directory, and the re-list with "."
				// makes it appear in the view.
				ftp.CreateDirectory(name);
				ChangeDirectory(".");
			}
			catch (FtpException ex)
			{
				// A duplicate is recognized only by a case-sensitive "exists" in the server's
				// message text; every other FtpException gets the generic text.
				if(ex.Message.IndexOf("exists") != -1)
				{
					TangoGenericErrorDialog error = new TangoGenericErrorDialog(this);
					error.TitleText = "FTP New Folder Error";
					error.LabelText = "A folder named " + name + " already exists.";
					error.ShowDialog();
				}
				else
				{
					TangoGenericErrorDialog error = new TangoGenericErrorDialog(this);
					error.TitleText = "FTP New Folder Error";
					error.LabelText = "Error creating new folder.";
					error.ShowDialog();
				}
			}
			catch{
				TangoGenericErrorDialog error = new TangoGenericErrorDialog(this);
				error.TitleText = "FTP New Folder Error";
				error.LabelText = "Error creating new folder.";
				error.ShowDialog();
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TangoFolderBrowser));
			this.browserView = new Selnodor.TangoDropBox.TangoFolderBrowserView();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.header = new Selnodor.TangoDropBox.TangoDirectoryHeader();
			this.SuspendLayout();
			// 
			// browserView
			// 
			this.browserView.Location = new System.Drawing.Point(64, 40);
			this.browserView.MultiSelect = false;
			this.browserView.Name = "browserView";
			this.browserView.Size = new System.Drawing.Size(472, 264);
			this.browserView.TabIndex = 0;
			this.browserView.View = System.Windows.Forms.View.Details;
			this.browserView.DoubleClick += new System.EventHandler(this.browserView_DoubleClick);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.okButton.Location = new System.Drawing.Point(372, 316);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cancelButton.Location = new System.Drawing.Point(460, 316);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			// 
			// header
			// 
			this.header.FolderName = "---";
			this.header.Location = new System.Drawing.Point(64, 9);
			this.header.Name = "header";
			this.header.Size = new System.Drawing.Size(472, 32);
			this.header.TabIndex = 0;
			this.header.TabStop = false;
			// 
			// TangoFolderBrowser
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(550, 348);
			this.Controls.Add(this.header);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.browserView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TangoFolderBrowser";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Tango DropBox Folder Browser";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The name passed in is the one each TangoButton received when it was built, so a new
		/// button needs a matching case here.
		/// </summary>
		private void button_click(string name)
		{
			switch(name)
			{
				case "upFolder":
					OpenFolder("..");
					break;

				case "refresh":
					OpenFolder(".");
					break;

				case "delete":
					break;

				case "newFolder":
					TangoServerNewFolderDialog dialog = new TangoServerNewFolderDialog();
					DialogResult result = dialog.ShowDialog();
					if(result == DialogResult.OK)
					{
						// An empty name is ignored without a message.
						if(dialog.NewFolderName.Text != null && dialog.NewFolderName.Text.Length > 0)
							NewFolder(dialog.NewFolderName.Text);
					}
					break;
				// These names come from the ad loader's button info. A failure to launch the
				// browser is swallowed, so the dialog stays usable.
				case "AccountAdButton":
					try
					{
						System.Diagnostics.Process.Start ("http://vendor.example/dropboxredirect.html");
					}
					catch
					{
					}
					break;
				case "BrowseAdButton":
					try
					{
						System.Diagnostics.Process.Start ("http://vendor.example/dropboxredirect2.html");
					}
					catch
					{
					}
					break;
			}
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// MultiSelect is false, so at most one row is selected, and this opens it as a subfolder
		/// of the current path.
		/// </summary>
		private void browserView_DoubleClick(object sender, System.EventArgs e)
		{
			if(browserView.SelectedItems.Count > 0)
			{
				OpenFolder(browserView.SelectedItems[0].Text);
			}
		}

		/// <summary>
		/// Examples: path "/" with "pub" selected gives "/pub"; path "/pub" with "files" selected
		/// gives "/pub/files"; with nothing selected, "/pub" is returned. The setter ignores its
		/// value.
		/// </summary>
		public string FolderPath
		{
			get
			{
				if(browserView.SelectedItems.Count > 0)
				{
					if(path == "/")
					{
						return path + browserView.SelectedItems[0].Text;
					}
					else
					{
						return path + "/" + browserView.SelectedItems[0].Text;
					}
				}
				else
				{
					return path;
				}
			}
			set
			{
			}
		}

		private void browserView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

	}
}
