using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// The scrolling list inside TangoAccountsView: one TangoAccountsViewCell per account, in the
	/// order of the account list, so a cell's Index is its account's index. A click edits the
	/// account; in export mode it adds the account to the export or takes it out.
	/// </summary>
	public class TangoAccountsInnerView : Panel
	{
		private ArrayList cells = new ArrayList();
		private TangoAccountDialog accountDialog;
		private bool export;

		public TangoAccountsInnerView()
		{
			this.AutoScroll = true;
			this.BackColor = Color.White;
		}

		public bool Export
		{
			get { return export; }
			set
			{
				export = value;
				Deselect();
			}
		}

		public TangoAccountDialog AccountDialog
		{
			set { accountDialog = value; }
		}

		public void LoadAccounts(ArrayList accounts)
		{
			this.SuspendLayout();
			foreach(TangoAccountsViewCell cell in cells)
			{
				this.Controls.Remove(cell);
				cell.Dispose();
			}
			cells.Clear();
			for(int i = 0; i < accounts.Count; i++)
			{
				TangoDropBoxAccount account = (TangoDropBoxAccount)accounts[i];
				TangoAccountsViewCell cell = new TangoAccountsViewCell();
				cell.Nickname = account.Nickname;
				cell.Locked = account.Locked;
				cell.Index = i;
				cell.Location = new Point(0, i * cell.Height);
				cell.Width = this.ClientSize.Width;
				cell.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				cell.Click += new EventHandler(cell_Click);
				cells.Add(cell);
				this.Controls.Add(cell);
			}
			this.ResumeLayout();
			if(accountDialog != null)
				HookMouseMoves();
		}

		public void SelectCell(string name)
		{
			foreach(TangoAccountsViewCell cell in cells)
			{
				if(cell.Nickname == name)
					cell.Selected = true;
			}
		}

		public void Deselect()
		{
			foreach(TangoAccountsViewCell cell in cells)
			{
				cell.Selected = false;
			}
		}

		/// <summary>
		/// The cells tell in the open view's info line what a click on them does.
		/// </summary>
		public void HookMouseMoves()
		{
			foreach(TangoAccountsViewCell cell in cells)
			{
				cell.MouseMove -= new MouseEventHandler(cell_MouseMove);
				cell.MouseMove += new MouseEventHandler(cell_MouseMove);
				cell.MouseLeave -= new EventHandler(cell_MouseLeave);
				cell.MouseLeave += new EventHandler(cell_MouseLeave);
			}
		}

		private void cell_MouseMove(object sender, MouseEventArgs e)
		{
			if(export)
				accountDialog.ExportView.InfoText = "Click an account to select it for export, and again to leave it out.";
			else
				accountDialog.SettingsView.InfoText = "Click an account to edit it.  Right click it to delete it.";
		}

		private void cell_MouseLeave(object sender, EventArgs e)
		{
			if(export)
				accountDialog.ExportView.InfoText = "";
			else
				accountDialog.SettingsView.InfoText = "";
		}

		private void cell_Click(object sender, EventArgs e)
		{
			TangoAccountsViewCell cell = (TangoAccountsViewCell)sender;
			if(!cell.Selectable || accountDialog == null)
				return;
			if(export)
			{
				cell.Selected = !cell.Selected;
				if(cell.Selected)
					accountDialog.ExportView.AddExportAccount(cell.Index);
				else
					accountDialog.ExportView.RemoveExportAccount(cell.Index);
			}
			else
			{
				// EditAccount selects the cell of the account it loads.
				accountDialog.SettingsView.EditAccount(cell.Index);
			}
		}
	}
}
