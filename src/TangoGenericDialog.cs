using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// The message dialog of TangoGenericErrorDialog for news that is not an error. With
	/// showCancel it also has a Cancel button, so it can ask.
	/// </summary>
	public class TangoGenericDialog : TangoGenericErrorDialog
	{
		private Button cancelButton;

		public TangoGenericDialog(Form db, bool showCancel) : base(db)
		{
			this.Text = "";
			if(showCancel)
			{
				cancelButton = new Button();
				cancelButton.FlatStyle = FlatStyle.System;
				cancelButton.DialogResult = DialogResult.Cancel;
				cancelButton.Text = "Cancel";
				this.CancelButton = cancelButton;
				this.Controls.Add(cancelButton);
				this.Load += new EventHandler(TangoGenericDialog_Load);
			}
		}

		/// <summary>
		/// Puts a text box for an answer under a one-line question.
		/// </summary>
		protected TextBox AddTextBox()
		{
			Label.Height = 24;
			TextBox textBox = new TextBox();
			textBox.Location = new Point(96, 52);
			textBox.Size = new Size(192, 20);
			Controls.Add(textBox);
			return textBox;
		}

		private void TangoGenericDialog_Load(object sender, EventArgs e)
		{
			// The base Load handler has placed OK in the lower right corner by now.
			Control ok = (Control)this.AcceptButton;
			cancelButton.Location = new Point(ok.Left - 8 - cancelButton.Width, ok.Top);
		}
	}
}
