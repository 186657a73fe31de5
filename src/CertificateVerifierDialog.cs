/*
 * Dialog that shows why a server certificate was not trusted, with its subject, issuer and
 * validity dates. Accept (also Enter) closes it with OK and Cancel (also Escape) with Cancel. Each
 * of the four detail setters stores its value and rebuilds the whole details text, so they can be
 * set in any order before the dialog is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Shows why the server's certificate is not trusted and whose it is. OK accepts it.
	/// </summary>
	public class CertificateVerifierDialog : Form
	{
		private Label problemLabel;
		private Label detailsLabel;
		private Button okButton;
		private Button cancelButton;
		private string subject = "", issuer = "", validFrom = "", validTo = "";

		public CertificateVerifierDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.problemLabel = new Label();
			this.detailsLabel = new Label();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			this.problemLabel.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
			this.problemLabel.Location = new Point(16, 16);
			this.problemLabel.Size = new Size(420, 72);
			this.detailsLabel.Location = new Point(16, 92);
			this.detailsLabel.Size = new Size(420, 96);
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.FlatStyle = FlatStyle.System;
			this.okButton.Location = new Point(280, 196);
			this.okButton.Text = "Accept";
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.FlatStyle = FlatStyle.System;
			this.cancelButton.Location = new Point(360, 196);
			this.cancelButton.Text = "Cancel";
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(452, 232);
			this.Controls.AddRange(new Control[] { this.problemLabel, this.detailsLabel, this.okButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CertificateVerifierDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Server Certificate";
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Rebuilds all four lines from the fields each time, so a field not yet set shows as empty
		/// after its label, for example "Issuer: ".
		/// </summary>
		private void ShowDetails()
		{
			detailsLabel.Text = "Subject: " + subject + Environment.NewLine + "Issuer: " + issuer + Environment.NewLine
				+ "Valid from: " + validFrom + Environment.NewLine + "Valid to: " + validTo;
		}

		public string Problem
		{
			get { return problemLabel.Text; }
			set { problemLabel.Text = value; }
		}

		public string Subject
		{
			get { return subject; }
			set { subject = value; ShowDetails(); }
		}

		public string Issuer
		{
			get { return issuer; }
			set { issuer = value; ShowDetails(); }
		}

		public string ValidFrom
		{
			get { return validFrom; }
			set { validFrom = value; ShowDetails(); }
		}

		public string ValidTo
		{
			get { return validTo; }
			set { validTo = value; ShowDetails(); }
		}
	}
}
