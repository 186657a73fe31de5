using System;
using System.Drawing;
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
			Label.Height = 24;
			NewFolderName = new TextBox();
			NewFolderName.Location = new Point(96, 52);
			NewFolderName.Size = new Size(192, 20);
			Controls.Add(NewFolderName);
		}
	}
}
