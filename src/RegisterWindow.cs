using System;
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
			serialNumberTextBox = AddTextBox();
		}

		public string SerialNumber
		{
			get { return serialNumberTextBox.Text.Trim(); }
		}
	}
}
