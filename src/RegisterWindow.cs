using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Takes the serial number of a bought copy.
	/// </summary>
	public class RegisterWindow : TangoGenericDialog
	{
		private TextBox serialNumberTextBox;

		public RegisterWindow() : base(null, true)
		{
			TitleText = "Register Tango DropBox Pro";
			LabelText = "Enter your serial number:";
			Label.Height = 24;
			serialNumberTextBox = new TextBox();
			serialNumberTextBox.Location = new Point(96, 52);
			serialNumberTextBox.Size = new Size(192, 20);
			Controls.Add(serialNumberTextBox);
		}

		public string SerialNumber
		{
			get { return serialNumberTextBox.Text.Trim(); }
		}
	}
}
