/*
 * Modal prompt for a remote file that already exists. It returns Yes for Resume, No for Overwrite
 * and Cancel for Cancel, with Enter meaning Resume and Escape meaning Cancel. StartPosition is
 * Manual, so the caller sets where it appears.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Asks what to do with a file that is already on the server: Resume (Yes), Overwrite (No) or
	/// Cancel. AlwaysChecked keeps the answer for the rest of the session.
	/// </summary>
	public class TangoDropBoxResumeDialog : Form
	{
		private Label label;
		private CheckBox alwaysCheckBox;
		private Button resumeButton;
		private Button overwriteButton;
		private Button cancelButton;

		public TangoDropBoxResumeDialog(string remoteFileName)
		{
			InitializeComponent();
			label.Text = "The file " + remoteFileName + " already exists on the server.  Do you want to resume the transfer or overwrite the file?";
		}

		private void InitializeComponent()
		{
			this.label = new Label();
			this.alwaysCheckBox = new CheckBox();
			this.resumeButton = new Button();
			this.overwriteButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			this.label.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
			this.label.Location = new Point(16, 16);
			this.label.Size = new Size(300, 64);
			this.alwaysCheckBox.Location = new Point(16, 84);
			this.alwaysCheckBox.Size = new Size(300, 20);
			this.alwaysCheckBox.Text = "Always do this";
			this.resumeButton.DialogResult = DialogResult.Yes;
			this.resumeButton.FlatStyle = FlatStyle.System;
			this.resumeButton.Location = new Point(80, 112);
			this.resumeButton.Text = "Resume";
			this.overwriteButton.DialogResult = DialogResult.No;
			this.overwriteButton.FlatStyle = FlatStyle.System;
			this.overwriteButton.Location = new Point(160, 112);
			this.overwriteButton.Text = "Overwrite";
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.FlatStyle = FlatStyle.System;
			this.cancelButton.Location = new Point(240, 112);
			this.cancelButton.Text = "Cancel";
			this.AcceptButton = this.resumeButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(332, 146);
			this.Controls.AddRange(new Control[] { this.label, this.alwaysCheckBox, this.resumeButton, this.overwriteButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TangoDropBoxResumeDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "File Exists";
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		public bool AlwaysChecked
		{
			get { return alwaysCheckBox.Checked; }
		}
	}
}
