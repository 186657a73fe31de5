/*
 * A fixed-size, top-most error dialog showing an icon, a bold message label and an OK button that
 * closes it; callers set TitleText and LabelText before calling ShowDialog. On load it pins OK to
 * the lower-right corner and, when given a form, centres itself over that form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	public class TangoGenericErrorDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureIcon;
		public System.Windows.Forms.Label Label;
		private System.Windows.Forms.Button OK;
		
		private string title;
		private Form dropBox;
		
		
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TangoGenericErrorDialog));
			this.pictureIcon = new System.Windows.Forms.PictureBox();
			this.Label = new System.Windows.Forms.Label();
			this.OK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pictureIcon
			// 
			this.pictureIcon.BackColor = System.Drawing.Color.Transparent;
			this.pictureIcon.Image = ((System.Drawing.Image)(resources.GetObject("pictureIcon.Image")));
			this.pictureIcon.Location = new System.Drawing.Point(16, 16);
			this.pictureIcon.Name = "pictureIcon";
			this.pictureIcon.Size = new System.Drawing.Size(64, 64);
			this.pictureIcon.TabIndex = 4;
			this.pictureIcon.TabStop = false;
			// 
			// Label
			// 
			this.Label.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.Label.BackColor = System.Drawing.Color.Transparent;
			this.Label.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Label.Location = new System.Drawing.Point(96, 24);
			this.Label.Name = "Label";
			this.Label.Size = new System.Drawing.Size(192, 88);
			this.Label.TabIndex = 1;
			// 
			// OK
			// 
			this.OK.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.OK.BackColor = System.Drawing.Color.Transparent;
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.OK.Location = new System.Drawing.Point(216, 120);
			this.OK.Name = "OK";
			this.OK.TabIndex = 3;
			this.OK.Text = "OK";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// TangoGenericErrorDialog
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(306, 152);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.OK,
																		  this.Label,
																		  this.pictureIcon});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TangoGenericErrorDialog";
			this.Opacity = 0.950000;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = " Error!";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.TangoGenericErrorDialog_Load);
			this.ResumeLayout(false);

		}
		
		public TangoGenericErrorDialog(Form db)
		{
			InitializeComponent();
			// db may be null, as both callers in TangoNotifyForm pass; then Load leaves the
			// CenterScreen start position untouched.
			dropBox = db;
		}
		
		private void OK_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		
		private void Cancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		
		public string LabelText
		{
			get	{ return Label.Text; }
			set	{ Label.Text = value; }
		}
		
		public string TitleText
		{
			get	{ return title; }
			set
			{
				title = value;
				this.Text = title;
			}
		}
		
		
		private void CalculateButtonLocations()
		{
			// Keeps an 8-pixel margin from the right and bottom edges of the client area.
			int okX  = this.ClientRectangle.Width - 8 - OK.Width;
			int okY  = this.ClientRectangle.Height - 8 - OK.Height;
			
			OK.Location = new Point(okX, okY);
		}
		
		private void TangoGenericErrorDialog_Load(object sender, System.EventArgs e)
		{
			CalculateButtonLocations();
			
			if (dropBox != null)
			{
				// Centres over the given form, e.g. a form at X=100 and 200 wide with this dialog
				// 312 wide gives x = 100 - (312 - 200) / 2 = 44.
				int x = (dropBox.Location.X - ((this.Width - dropBox.Width) / 2));
				int y = (dropBox.Location.Y - ((this.Height - dropBox.Height) / 2));
				this.Location = new Point(x, y);
			}
		}
	}
}
