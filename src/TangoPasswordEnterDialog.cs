/*
 * A modal password prompt that, when it loads, pins OK and Cancel to the bottom right and centres
 * itself over the given main window; the caller reads the typed text through Password after OK
 * sets the dialog result.
 */
using System;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	public class TangoPasswordEnterDialog : Form
	{
		private Button Cancel;
		private Button OK;
		private Label label1;
		private PictureBox pictureBox1;
		private TextBox passwordTextBox;
		
		private TangoDropBox dropBox;

		public TangoPasswordEnterDialog(TangoDropBox db)
		{
			
			InitializeComponent();
			dropBox = db;
			this.Load += new EventHandler(TangoPasswordEnterDialog_Load);
		}

		private void InitializeComponent() 
		{
			ResourceManager resources = new ResourceManager(typeof(TangoPasswordEnterDialog));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(16, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(64, 64);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// OK
			// 
			this.OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.OK.Location = new System.Drawing.Point(174, 87);
			this.OK.Name = "OK";
			this.OK.TabIndex = 1;
			this.OK.Text = "OK";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// Cancel
			// 
			this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.Cancel.Location = new System.Drawing.Point(254, 87);
			this.Cancel.Name = "Cancel";
			this.Cancel.TabIndex = 2;
			this.Cancel.Text = "Cancel";
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.passwordTextBox.Font = new System.Drawing.Font("Wingdings", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(2)));
			this.passwordTextBox.ForeColor = System.Drawing.Color.Black;
			this.passwordTextBox.Location = new System.Drawing.Point(98, 48);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.PasswordChar = 'l';
			this.passwordTextBox.Size = new System.Drawing.Size(238, 22);
			this.passwordTextBox.TabIndex = 19;
			this.passwordTextBox.Text = "";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.Black;
			this.label1.Location = new System.Drawing.Point(98, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(159, 20);
			this.label1.TabIndex = 18;
			this.label1.Text = "Enter password: ";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TangoPasswordEnterDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(352, 123);
			this.Controls.Add(this.passwordTextBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TangoPasswordEnterDialog";
			this.Opacity = 0.95;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Enter Password";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.AlignButtons_Load);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Upon form loading, align the buttons to the bottom right
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AlignButtons_Load(object sender, EventArgs e)
		{
			CalculateButtonLocations();
		}

		/// <summary>
		/// Align the OK and Cancel buttons to the bottom right
		/// </summary>
		private void CalculateButtonLocations() 
		{

			int left;
			int top;
			

			// OK sits one button width plus an 8-pixel gap left of Cancel, which is 8 pixels from
			// the right edge; e.g. width 352 and 75-pixel buttons put OK at 186 and Cancel at 269.
			left = ClientRectangle.Width - 8 - 8 - OK.Width *2;
			top = ClientRectangle.Height - 8 - OK.Height;
			OK.Location = new System.Drawing.Point(left, top);
									
			left = ClientRectangle.Width - 8 - Cancel.Width;
			Cancel.Location = new System.Drawing.Point(left, top);
		}

		private void OK_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}


		public string Password
		{
			get 
			{
				return passwordTextBox.Text;
			}
		}

		private void TangoPasswordEnterDialog_Load(object sender, EventArgs e)
		{
			//align to dropbox main window
			int left = dropBox.Location.X-((this.Width-dropBox.Width)/2);
			// Subtracting half the size difference centres the dialog on the main window,
			// whichever of the two is larger.
			int top = dropBox.Location.Y-((this.Height-dropBox.Height)/2);
			this.Location = new Point(left, top);
		}

	}
}
