/*
 * Frames an inner accounts view with a one-pixel black border, passes account loading, selection,
 * the export flag and the account dialog on to it, and imports account files dropped from the
 * shell. The paint handler draws the border and the resize handler keeps the inner view one pixel
 * inside it. The drag handlers accept a drop when at least one path contains ".dropbox". The drop
 * handler then imports each such file through the account dialog's main form and shows one summary
 * dialog.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Summary description for TangoAccountsView.
	/// </summary>
	public class TangoAccountsView : System.Windows.Forms.UserControl
	{
		
		private Pen borderPen = new Pen(new SolidBrush(Color.Black), 1.0f);
		TangoAccountsInnerView view = new TangoAccountsInnerView();
		TangoAccountDialog accountDialog;
		public bool Export
		{
			get {return view.Export;}
			set {view.Export = value;}
		}

		public TangoAccountsView()
		{
			this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.SupportsTransparentBackColor | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
			this.Paint += new PaintEventHandler(TangoAccountsView_Paint);
			this.SizeChanged += new EventHandler(TangoAccountsView_SizeChanged);
			this.AutoScroll = false;
			this.Controls.Add(view);
			this.AllowDrop = true;
			this.DragEnter += new DragEventHandler(control_DragEnter);
			this.DragOver += new DragEventHandler(control_DragOver);
			this.DragDrop += new DragEventHandler(control_DragDrop);
			this.Load += new EventHandler(TangoAccountsView_Load);
		}
		private void TangoAccountsView_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			DrawBorder(g);
		}
		private void DrawBorder(Graphics g)
		{
			// DrawRectangle covers width + 1 pixels, so shrinking by 2 keeps the right and bottom
			// lines inside the client area: a 100-pixel-wide client gets lines at x 0 and x 98.
			Size borderSize = new Size(this.ClientRectangle.Width - 2, this.ClientRectangle.Height - 2);
			Rectangle borderRect = new Rectangle(this.ClientRectangle.Location, borderSize);
			g.DrawRectangle(borderPen, borderRect);

		}
		private void TangoAccountsView_SizeChanged(object sender, EventArgs e)
		{
			// The inner view starts at (1,1) and shrinks by 3, so a 100x50 client gives a 97x47
			// view covering x 1 to 97, which leaves the border lines at 0 and 98 uncovered.
			view.Location = new Point(this.ClientRectangle.X + 1, this.ClientRectangle.Y + 1);
			view.Size = new Size(this.ClientRectangle.Width - 3, this.ClientRectangle.Height - 3);
		}
		public void LoadAccounts(System.Collections.ArrayList accounts)
		{
			view.LoadAccounts(accounts);
		}
		public void SelectCell(string name)
		{
			view.SelectCell(name);
		}
		public void DeselectCells()
		{
			view.Deselect();
		}
		public TangoAccountDialog AccountDialog
		{
			get {return this.accountDialog;}
			set
			{
				// A null value is ignored and the earlier dialog stays; each non-null assignment
				// hooks the inner view's mouse moves again.
				if (value != null)
				{
					this.accountDialog = value;
					view.AccountDialog = value;
					view.HookMouseMoves();
				}
			}
		}
		private void control_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string [] files = (string [])e.Data.GetData(DataFormats.FileDrop, false);
				// IndexOf is a case-sensitive match anywhere in the path, not only at the
				// extension.
				foreach (string file in files)
					if (file.IndexOf(".dropbox") > -1)
					{
						e.Effect = DragDropEffects.Copy;
						return;
					}
				e.Effect = DragDropEffects.None;
			}
			else
				e.Effect = DragDropEffects.None;
		}
		private void control_DragOver(object sender, DragEventArgs e)
		{
			// Unlike DragEnter, data without a file list leaves the effect as it was.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string [] files = (string [])e.Data.GetData(DataFormats.FileDrop, false);
				foreach (string file in files)
					if (file.IndexOf(".dropbox") > -1)
					{
						e.Effect = DragDropEffects.Copy;
						return;
					}
				e.Effect = DragDropEffects.None;
			}
		}
		private void control_DragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string [] files = (string [])e.Data.GetData(DataFormats.FileDrop, false);
				// Success starts true and the first failed import sets it false for good, so the
				// success dialog needs every import to succeed; with no matching files it is still
				// shown.
				bool noneFailed = true;
				bool success = true;
				int count = 0;
				foreach (string file in files)
					if (file.IndexOf(".dropbox") > -1)
					{
						count++;
						string firstAccount;
						// Drops rely on AccountDialog having been assigned, since its MainForm
						// performs the import.
						if (AccountDialog.MainForm.ImportAccounts(file, out firstAccount))
						{
							if (noneFailed)
								success = true;
						}
						else
						{
							if (noneFailed)
							{
								noneFailed = false;
								success = false;
							}
						}
					}
				if (success)
				{
					TangoGenericDialog dialog = new TangoGenericDialog(accountDialog, false);
					dialog.TitleText = "Import Successful!";
					dialog.LabelText = "The accounts have been imported successfully. Double click the DropBox to manage accounts.";
					dialog.ShowDialog();
				}
				else
				{
					TangoGenericErrorDialog dialog = new TangoGenericErrorDialog(accountDialog);
					dialog.TitleText = "Import Failed!";
					dialog.LabelText = "There was an error importing these accounts.";
					dialog.ShowDialog();
				}
			}
		}

		private void TangoAccountsView_Load(object sender, EventArgs e)
		{
		
		}

	}
}
