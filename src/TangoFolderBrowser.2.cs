/*
 * A modal WinForms dialog for browsing and choosing a folder on an FTP server through the Rebex
 * Ftp client. The constructor only builds the image buttons and stores the connection settings.
 * The caller must call Connect, then Login, then ChangeDirectory before the list holds anything.
 * ChangeDirectory fills the list with the current folder's subfolders and updates the header, and
 * CheckUpFolder enables or disables the up-folder button. Toolbar clicks reach button_click by
 * name, a double-click opens the selected folder, and FolderPath reports the chosen path.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Rebex.Net;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Summary description for TangoFolderBrowser.
	/// </summary>
	public class TangoFolderBrowser : System.Windows.Forms.Form
	{
		/// <summary>
		/// The toolbar buttons stack down the left edge. The first sits 20 from the top, and each
		/// next one sits below the previous one by its height plus 12. For example, with a 30-pixel
		/// upFolder button, refresh goes at 20 + 30 + 12 = 62.
		/// </summary>
		const int BUTTON_TOP_BUFFER = 20;
		const int BUTTON_LEFT_BUFFER = 18;
		const int BUTTON_BETWEEN_BUFFER = 12;

		const int AD_BUTTON_LEFT_BUFFER = 54;
		const int AD_BUTTON_TOP_BUFFER = 46;

		private TangoFolderBrowserView browserView;
		private TangoButton upFolderButton;
		private TangoButton refreshButton;
		private TangoButton newFolderButton;
		private TangoButton adButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private string address;
		private string username;
		private string password;
		/// <summary>
		/// Kept as text and converted with Convert.ToInt32 in Connect, so a non-numeric value
		/// throws FormatException there rather than here.
		/// </summary>
		private string port;
		/// <summary>
		/// Holds the server's current directory as reported by GetCurrentDirectory; CheckUpFolder
		/// and FolderPath both compare against or build on it.
		/// </summary>
		private string path;
		/// <summary>
		/// Created only in Connect, so Login and every directory operation throw
		/// NullReferenceException if they run first.
		/// </summary>
		private Ftp ftp;
		private TangoDirectoryHeader header;

		public TangoFolderBrowser(string address, string username, string password, string port, string path)
		{
			InitializeComponent();
			// Must follow InitializeComponent, which is where browserView is created.
			this.browserView.SetExStyles();
			// Bitmap(Type, string) loads each image as an embedded resource in this type's
			// namespace. The name string is what button_click later receives to identify the
			// button.
			this.upFolderButton = new TangoButton(new Bitmap(this.GetType(), "upfolderActive.png"),
												  new Bitmap(this.GetType(), "upfolderInactive.png"),
												  new Bitmap(this.GetType(), "upfolderClick.png"),
												  new Bitmap(this.GetType(), "upfolderOver.png"),
												  "upFolder", true, new ClickEvent(this.button_click) );
			int top = BUTTON_TOP_BUFFER;
			this.upFolderButton.Location = new Point(BUTTON_LEFT_BUFFER, top);
			this.Controls.Add(this.upFolderButton);

			this.refreshButton = new TangoButton(new Bitmap(this.GetType(), "refreshActive.png"),
												 new Bitmap(this.GetType(), "refreshInactive.png"),
												 new Bitmap(this.GetType(), "refreshClick.png"),
												 new Bitmap(this.GetType(), "refreshOver.png"),
												 "refresh", true, new ClickEvent(this.button_click) );
			top = top + this.upFolderButton.Height + BUTTON_BETWEEN_BUFFER;
			this.refreshButton.Location = new Point(BUTTON_LEFT_BUFFER, top);
			this.Controls.Add(this.refreshButton);

			this.newFolderButton = new TangoButton(new Bitmap(this.GetType(), "newfolderActive.png"),
												   new Bitmap(this.GetType(), "newfolderInactive.png"),
												   new Bitmap(this.GetType(), "newfolderClick.png"),
												   new Bitmap(this.GetType(), "newfolderOver.png"),
												   "newFolder", true, new ClickEvent(this.button_click) );
			top = top + this.refreshButton.Height + BUTTON_BETWEEN_BUFFER;
			this.newFolderButton.Location = new Point(BUTTON_LEFT_BUFFER, top);
			this.Controls.Add(this.newFolderButton);

			// This button's images and name come from TangoNotifyForm.AdLoader, and the name must
			// match a case in button_click to do anything.
			this.adButton = new TangoButton(TangoNotifyForm.AdLoader.BrowseButtonInfo.Active,
											 TangoNotifyForm.AdLoader.BrowseButtonInfo.InActive,
											 TangoNotifyForm.AdLoader.BrowseButtonInfo.Click,
											 TangoNotifyForm.AdLoader.BrowseButtonInfo.Over,
											 TangoNotifyForm.AdLoader.BrowseButtonInfo.Name, true, new ClickEvent(this.button_click) );
			// Relies on browserView's size and position already being set by InitializeComponent.
			this.CalculateAdButtonLocation();
			this.Controls.Add(this.adButton);

			ToolTip tt = new ToolTip();
			tt.AutoPopDelay = 5000;
			tt.InitialDelay = 1000;
			tt.ReshowDelay = 500;
			tt.ShowAlways = true;
			tt.SetToolTip(this.upFolderButton, "Up Folder");
			tt.SetToolTip(this.refreshButton, "Refresh");
			tt.SetToolTip(this.newFolderButton, "New Folder");

			this.browserView.SelectedIndexChanged +=new System.EventHandler(this.browserView_SelectedIndexChanged);

			this.address = address;
			this.username = username;
			this.password = password;
			this.path = path;
			this.port = port;
		}

		private void CalculateAdButtonLocation()
		{
			// Centers horizontally using the form's outer Width. Vertically it sits 46 below the
			// list: with the list at Y 40 and height 264, top = 40 + 264 + 46 = 350.
			int left = (this.Width-this.adButton.Width)/2;
			int top = this.browserView.Location.Y + this.browserView.Height + AD_BUTTON_TOP_BUFFER;
			this.adButton.Location = new Point(left, top);
		}

		public void Connect()
		{
			ftp = new Ftp();
			ftp.Connect(this.address, Convert.ToInt32(this.port));
		}

		public void Login()
		{
			ftp.Login(this.username, this.password);
		}

		public void ChangeDirectory(string path)
		{
			// A null or empty path skips the server call, so the method just re-reads and re-lists
			// the current directory.
			if(path != null && path.Length > 0) ftp.ChangeDirectory(path);
			this.path = ftp.GetCurrentDirectory();
			header.FolderName = this.path;
			FtpList list = ftp.GetList();
			this.browserView.Items.Clear();
			// Only directory entries are listed; files are skipped. Columns are name, the fixed
			// text "File Folder", and modified time.
			foreach(FtpItem item in list)
			{
				if(item.IsDirectory)
				{
					ListViewItem listItem = new ListViewItem(item.Name, 0);
					listItem.SubItems.Add("File Folder");
					listItem.SubItems.Add(item.Modified.ToString());
					this.browserView.Items.Add(listItem);
				}
			}
			// Must run after this.path is updated, because CheckUpFolder compares against it.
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
			catch(FtpException ex)
			{
				TangoGenericErrorDialog error = new TangoGenericErrorDialog(this);
				error.TitleText = "FTP Change Folder Error";
				error.LabelText = ex.Message;
				error.ShowDialog();
			}
		}

		private void CheckUpFolder()
		{
			// Probes for a parent by stepping up. At the root ".." leaves the directory unchanged,
			// so the paths match and the button is disabled. It then returns to this.path; any
			// server error here propagates to the caller.
			this.ftp.ChangeDirectory("..");
			if(this.ftp.GetCurrentDirectory() != this.path)
			{
				this.upFolderButton.Active = true;
			}
			else
			{
				this.upFolderButton.Active = false;
			}
			this.ftp.ChangeDirectory(this.path);
		}

		private void RemoveFolder()
		{
			// Each selected folder is removed separately, and a failure shows its own dialog
			// without stopping the loop. The list is not reloaded afterwards.
			foreach(ListViewItem item in this.browserView.SelectedItems)
			{
				try
				{
					this.ftp.RemoveDirectory( item.Text );
				}
				catch(FtpException ex)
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
				this.ftp.CreateDirectory(name);
				// Re-lists the current directory so the new folder appears.
				ChangeDirectory(".");
			}
			catch(FtpException ex)
			{
				// The case-sensitive search of the server's message text picks the "already
				// exists" wording; other FTP errors and any non-FTP exception get the generic
				// message.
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
			catch
			{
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
			this.browserView = new TangoFolderBrowserView();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.header = new Selnodor.TangoDropBox.TangoDirectoryHeader();
			this.SuspendLayout();
			// 
			// browserView
			// 
			this.browserView.Location = new System.Drawing.Point(64, 40);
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
			this.ClientSize = new System.Drawing.Size(550, 408);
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

		#region Event Handlers
		/// <summary>
		/// The name comes from the TangoButton that was clicked and must match the strings given in
		/// the constructor; unmatched names fall through with no action.
		/// </summary>
		private void button_click(string name)
		{
			switch(name)
			{
				case "upFolder":
					this.OpenFolder("..");
					break;
				case "refresh":
					this.OpenFolder(".");
					break;
				case "delete":
					break;
				case "newFolder":
					TangoServerNewFolderDialog newFolder = new TangoServerNewFolderDialog();
					DialogResult result = newFolder.ShowDialog();
					if(result == DialogResult.OK)
					{
						// A folder is created only when the dialog returns OK with non-empty text.
						if(newFolder.NewFolderName.Text != null && newFolder.NewFolderName.Text.Length > 0)
						{
							NewFolder(newFolder.NewFolderName.Text);
						}
					}
					break;
				case "AccountAdButton":
				{
					try
					{
						// Any failure to launch the URL is silently ignored.
						Process.Start("http://www.vendor.example/dropboxredirect.html");
					}
					catch
					{}
					break;
				}
				case "BrowseAdButton":
				{
					try
					{
						Process.Start("http://www.vendor.example/dropboxredirect2.html");
					}
					catch
					{}
					break;
				}
			}
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
		}

		private void browserView_DoubleClick(object sender, System.EventArgs e)
		{
			// Only the first selected item is opened.
			if(this.browserView.SelectedItems.Count > 0)
			{
   				OpenFolder(this.browserView.SelectedItems[0].Text);
			}
		}
		#endregion

		public string FolderPath
		{
			get
			{
				// When a folder is selected, its name is appended with one separator. For example,
				// path "/" and "docs" gives "/docs", while "/pub" and "docs" gives "/pub/docs".
				// With no selection, the current directory is returned.
				if(this.browserView.SelectedItems.Count > 0)
				{
                    if(this.path == "/")
                        return this.path + this.browserView.SelectedItems[0].Text;
                    else
					    return this.path + "/" + this.browserView.SelectedItems[0].Text;
				}
				return this.path;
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
