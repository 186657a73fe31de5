using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// The account manager window: the accounts list on the left, and on the right the Settings
	/// and Export views under their tabs.
	/// </summary>
	public class TangoAccountDialog : Form
	{
		private TangoNotifyForm mainForm;
		private ViewHeader accountsHeader;
		private ViewHeader settingsHeader;
		private ViewHeader exportHeader;
		private TangoAccountsView accountsView;
		private SettingsView settingsView;
		private ExportView exportView;
		/// <summary>The account the Settings view edits, known from SelectAccountsViewCell.</summary>
		private string editingNickname;

		public TangoAccountDialog(TangoNotifyForm main)
		{
			mainForm = main;
			InitializeComponent();

			settingsView.MainForm = main;
			settingsView.AccountManager = main.AccountManager;
			settingsView.AccountDialog = this;
			exportView.MainForm = main;
			exportView.AccountManager = main.AccountManager;
			exportView.AccountDialog = this;
			accountsView.AccountDialog = this;

			LoadAccounts();
			settingsView.ResetAll();
			ShowView(false);
		}

		private void InitializeComponent()
		{
			this.accountsHeader = new ViewHeader();
			this.settingsHeader = new ViewHeader();
			this.exportHeader = new ViewHeader();
			this.accountsView = new TangoAccountsView();
			this.settingsView = new SettingsView();
			this.exportView = new ExportView();
			this.SuspendLayout();
			this.accountsHeader.Title = "Accounts";
			this.accountsHeader.Dynamic = false;
			this.accountsHeader.Location = new Point(8, 8);
			this.accountsHeader.Size = new Size(176, 24);
			this.accountsView.Location = new Point(8, 32);
			this.accountsView.Size = new Size(176, 426);
			this.settingsHeader.Title = "Settings";
			this.settingsHeader.Location = new Point(192, 8);
			this.settingsHeader.Size = new Size(100, 24);
			this.settingsHeader.Click += new EventHandler(settingsHeader_Click);
			this.exportHeader.Title = "Export";
			this.exportHeader.Location = new Point(292, 8);
			this.exportHeader.Size = new Size(100, 24);
			this.exportHeader.Click += new EventHandler(exportHeader_Click);
			this.settingsView.Location = new Point(192, 32);
			this.exportView.Location = new Point(192, 32);
			this.ClientSize = new Size(722, 466);
			this.Controls.AddRange(new Control[] { this.accountsHeader, this.accountsView, this.settingsHeader, this.exportHeader, this.settingsView, this.exportView });
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "TangoAccountDialog";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = TangoDropBoxProjectInfo.BuildNumber + " - Accounts/Preferences";
			this.ResumeLayout(false);
		}

		private void ShowView(bool export)
		{
			settingsHeader.Active = !export;
			exportHeader.Active = export;
			settingsHeader.Invalidate();
			exportHeader.Invalidate();
			DeselectCells();
			accountsView.Export = export;
			if(export)
				exportView.ClearLabels();
			settingsView.Visible = !export;
			exportView.Visible = export;
		}

		private void settingsHeader_Click(object sender, EventArgs e)
		{
			ShowView(false);
		}

		private void exportHeader_Click(object sender, EventArgs e)
		{
			ShowView(true);
		}

		public SettingsView SettingsView
		{
			get { return settingsView; }
		}

		public ExportView ExportView
		{
			get { return exportView; }
		}

		public TangoNotifyForm MainForm
		{
			get { return mainForm; }
		}

		/// <summary>
		/// The edition is Pro now: the title names the Pro build.
		/// </summary>
		public void SetActive()
		{
			this.Text = TangoDropBoxProjectInfo.BuildNumber + " - Accounts/Preferences";
		}

		public void LoadAccounts()
		{
			accountsView.LoadAccounts(mainForm.AccountManager.Accounts);
		}

		public void SelectCell(string nickname)
		{
			accountsView.SelectCell(nickname);
		}

		public void DeselectCells()
		{
			editingNickname = null;
			accountsView.DeselectCells();
		}

		/// <summary>
		/// The Settings view has loaded this account: its cell alone is selected.
		/// </summary>
		public void SelectAccountsViewCell(string nickname)
		{
			accountsView.DeselectCells();
			accountsView.SelectCell(nickname);
			editingNickname = nickname;
		}

		/// <summary>
		/// Before the Settings view loads another account, unsaved edits of the one it shows are
		/// offered for saving. Returns whether they are saved now or there were none.
		/// </summary>
		public bool CheckSave()
		{
			if(settingsView.Saved || editingNickname == null || !mainForm.AccountManager.AccountNickExists(editingNickname))
				return true;
			TangoGenericDialog dialog = new TangoGenericDialog(this, true);
			dialog.TitleText = "Save Changes?";
			dialog.LabelText = "The account " + editingNickname + " has changes that are not saved.  Save them now?";
			if(dialog.ShowDialog() == DialogResult.OK)
				return settingsView.Save();
			return false;
		}
	}
}
