/*
 * Dialog with three drop-down lists for an account's security mode, protocol and cipher. The
 * caller sets Security, Protocol and Cipher before showing it, and the Load handler selects the
 * matching items. Only the OK click, which Enter also raises, copies the selections back into the
 * fields, so after Cancel the properties still return what the caller set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// The secure transfer options of an account: Security (Explicit, Implicit), Protocol (Both,
	/// TLS, SSL) and Cipher (All Ciphers, Secure Only). OK takes the choices; Cancel keeps the
	/// values it was given.
	/// </summary>
	public class SecureOptionsDialog : Form
	{
		private ComboBox securityComboBox;
		private ComboBox protocolComboBox;
		private ComboBox cipherComboBox;
		private Button okButton;
		private Button cancelButton;
		private string security = "Explicit";
		private string protocol = "Both";
		private string cipher = "All Ciphers";

		public SecureOptionsDialog()
		{
			InitializeComponent();
			this.Load += new EventHandler(SecureOptionsDialog_Load);
		}

		/// <summary>
		/// Adds a label and a DropDownList box at height y, with the label 3 pixels lower so its
		/// text lines up with the box. The box has nothing selected until Choose runs.
		/// </summary>
		private ComboBox AddChoice(string label, int y, string[] values)
		{
			Label l = new Label();
			l.Text = label;
			l.Location = new Point(16, y + 3);
			l.Size = new Size(80, 20);
			ComboBox box = new ComboBox();
			box.DropDownStyle = ComboBoxStyle.DropDownList;
			box.Items.AddRange(values);
			box.Location = new Point(100, y);
			box.Size = new Size(140, 21);
			this.Controls.Add(l);
			this.Controls.Add(box);
			return box;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.securityComboBox = AddChoice("Security", 16, new string[] { "Explicit", "Implicit" });
			this.protocolComboBox = AddChoice("Protocol", 48, new string[] { "Both", "TLS", "SSL" });
			this.cipherComboBox = AddChoice("Cipher", 80, new string[] { "All Ciphers", "Secure Only" });
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.FlatStyle = FlatStyle.System;
			this.okButton.Location = new Point(84, 120);
			this.okButton.Text = "OK";
			this.okButton.Click += new EventHandler(okButton_Click);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.FlatStyle = FlatStyle.System;
			this.cancelButton.Location = new Point(164, 120);
			this.cancelButton.Text = "Cancel";
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(256, 156);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SecureOptionsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Secure Options";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Runs at Load, not in the constructor, so values set through the properties after
		/// construction are the ones shown.
		/// </summary>
		private void SecureOptionsDialog_Load(object sender, EventArgs e)
		{
			Choose(securityComboBox, security);
			Choose(protocolComboBox, protocol);
			Choose(cipherComboBox, cipher);
		}

		/// <summary>An unknown or empty value shows the first choice.</summary>
		private void Choose(ComboBox box, string value)
		{
			int index = box.Items.IndexOf(value);
			box.SelectedIndex = index < 0 ? 0 : index;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			security = (string)securityComboBox.SelectedItem;
			protocol = (string)protocolComboBox.SelectedItem;
			cipher = (string)cipherComboBox.SelectedItem;
		}

		public string Security
		{
			get { return security; }
			set { security = value; }
		}

		public string Protocol
		{
			get { return protocol; }
			set { protocol = value; }
		}

		public string Cipher
		{
			get { return cipher; }
			set { cipher = value; }
		}
	}
}
