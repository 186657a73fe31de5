using System;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Asks the name of a new folder on the server.
	/// </summary>
	public class TangoServerNewFolderDialog : TangoGenericDialog
	{
		public TextBox NewFolderName;

		public TangoServerNewFolderDialog() : base(null, true)
		{
			TitleText = "New Folder";
			LabelText = "Name of the new folder:";
			NewFolderName = AddTextBox();
		}
	}
}
