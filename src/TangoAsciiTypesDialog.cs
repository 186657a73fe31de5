/*
 * Lets the user edit the list of file extensions that are sent in ASCII mode. The constructor
 * copies the preferences' AsciiTypes into an editable list box. Add, Remove and Restore Defaults
 * change only that box, and the caller reads the edited list back through NewTypes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	public class TangoAsciiTypesDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox typeBox;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.Button defaultButton;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button removeButton;
		/// <summary>
		/// The list captured from the preferences in the constructor; LoadTypes always reads from
		/// this reference.
		/// </summary>
		private System.Collections.ArrayList asciiTypes;
		private TangoDropBoxPreferencesManager prefManager;
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TangoAsciiTypesDialog));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.typeBox = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.Cancel = new System.Windows.Forms.Button();
			this.OK = new System.Windows.Forms.Button();
			this.defaultButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(16, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(64, 64);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// typeBox
			// 
			this.typeBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.typeBox.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.typeBox.Location = new System.Drawing.Point(104, 80);
			this.typeBox.Name = "typeBox";
			this.typeBox.Size = new System.Drawing.Size(136, 192);
			this.typeBox.TabIndex = 2;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(104, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 48);
			this.label1.TabIndex = 3;
			this.label1.Text = "To change which file extensions are Auto-transfered in ASCII mode: Add or Remove " +
				"them below.";
			// 
			// Cancel
			// 
			this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.Cancel.Location = new System.Drawing.Point(264, 288);
			this.Cancel.Name = "Cancel";
			this.Cancel.TabIndex = 7;
			this.Cancel.Text = "Cancel";
			// 
			// OK
			// 
			this.OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.OK.Location = new System.Drawing.Point(176, 288);
			this.OK.Name = "OK";
			this.OK.TabIndex = 6;
			this.OK.Text = "OK";
			// 
			// defaultButton
			// 
			this.defaultButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.defaultButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.defaultButton.Location = new System.Drawing.Point(248, 144);
			this.defaultButton.Name = "defaultButton";
			this.defaultButton.Size = new System.Drawing.Size(88, 23);
			this.defaultButton.TabIndex = 8;
			this.defaultButton.Text = "Restore Defaults";
			this.defaultButton.Click += new System.EventHandler(this.defaultButton_Click);
			// 
			// addButton
			// 
			this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.addButton.Location = new System.Drawing.Point(248, 80);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(88, 23);
			this.addButton.TabIndex = 9;
			this.addButton.Text = "Add";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// removeButton
			// 
			this.removeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.removeButton.Location = new System.Drawing.Point(248, 112);
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new System.Drawing.Size(88, 23);
			this.removeButton.TabIndex = 10;
			this.removeButton.Text = "Remove";
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// TangoAsciiTypesDialog
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(354, 328);
			this.Controls.Add(this.removeButton);
			this.Controls.Add(this.addButton);
			this.Controls.Add(this.defaultButton);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.typeBox);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TangoAsciiTypesDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Auto Transfer Type Setup";
			this.Load += new System.EventHandler(this.TangoAsciiTypesDialog_Load);
			this.ResumeLayout(false);

		}
		public TangoAsciiTypesDialog(TangoDropBoxPreferencesManager pm)
		{
			//
			// Required for Windows Form Designer support
			//
			 
			InitializeComponent();
			prefManager = pm;
			asciiTypes = pm.Preferences.AsciiTypes;
			LoadTypes();
		}
		private void LoadTypes()
		{
			// Copies the elements into the box, so later edits to the box do not change
			// asciiTypes.
			typeBox.Items.AddRange(asciiTypes.ToArray());
		}
		private void TangoAsciiTypesDialog_Load(object sender, System.EventArgs e)
		{
			CalculateButtonLocations();
		}
		/// <summary>
		/// Right-aligns OK and Cancel with 8-pixel margins: with a 354x328 client area and 75x23
		/// buttons, OK lands at (188, 297) and Cancel at (271, 297).
		/// </summary>
		private void CalculateButtonLocations()
		{
			int x,y;
			//moving the buttons 
			x = this.ClientRectangle.Width - 8 - 8 - OK.Width*2;
			y = this.ClientRectangle.Height - 8 - OK.Height;
			OK.Location = new Point(x,y);

			x = this.ClientRectangle.Width - 8 - Cancel.Width;
			Cancel.Location = new Point(x,y);	
		}
		private void defaultButton_Click(object sender, System.EventArgs e)
		{
			// Resets the preferences first, then clears the box so the reload does not duplicate
			// entries.
			prefManager.Preferences.ResetAsciiTypes();
			typeBox.Items.Clear();
			LoadTypes();
		}

		private void removeButton_Click(object sender, System.EventArgs e)
		{
			if(typeBox.SelectedItem!=null)
			{
				typeBox.Items.Remove(typeBox.SelectedItem);
			}
		}

		private void addButton_Click(object sender, System.EventArgs e)
		{
			if(typeBox.Text != null &&  typeBox.Text.Length != 0)
			{
				if(!typeBox.Text.StartsWith("."))
				{
					TangoGenericErrorDialog d=new TangoGenericErrorDialog(this);
					d.LabelText="A file extension must start with a period \".\"";
					d.ShowDialog();
					return;
				}
				// Rejects a second period anywhere after the first character, so ".txt" passes but
				// ".tar.gz" fails.
				if(typeBox.Text.IndexOf(".",1)!=-1)
				{
					TangoGenericErrorDialog d=new TangoGenericErrorDialog(this);
					d.LabelText="A file extension contains only a period \".\" at the beginning";
					d.ShowDialog();
					return;
				}
				// New entries go to the top; an exact duplicate string is silently ignored.
				if(!typeBox.Items.Contains(typeBox.Text))
				{
					typeBox.Items.Insert(0,typeBox.Text);
				}
			}
		}

		/// <summary>
		/// Returns a fresh copy of the box items, and the setter discards any value.
		/// </summary>
		public ArrayList NewTypes
		{
			get 
			{
				ArrayList newTypes = new ArrayList(this.typeBox.Items.Count);
				newTypes.AddRange(typeBox.Items);
				return newTypes;
			}
			set{}
		}
		
	}
}
