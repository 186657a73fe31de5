using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// The folder list of TangoFolderBrowser: name, type and date of each remote folder.
	/// </summary>
	public class TangoFolderBrowserView : ListView
	{
		private const int LVS_EX_FULLROWSELECT = 0x20;

		[DllImport("user32.dll")]
		private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		public TangoFolderBrowserView()
		{
			this.Columns.Add("Name", 220, HorizontalAlignment.Left);
			this.Columns.Add("Type", 90, HorizontalAlignment.Left);
			this.Columns.Add("Modified", 140, HorizontalAlignment.Left);
			this.HideSelection = false;
		}

		/// <summary>
		/// Sets the extended list styles: a click anywhere on a row selects it.
		/// </summary>
		public void SetExStyles()
		{
			int styles = SendMessage(this.Handle, (int)LVM.LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
			SendMessage(this.Handle, (int)LVM.LVM_SETEXTENDEDLISTVIEWSTYLE, 0, styles | LVS_EX_FULLROWSELECT);
		}
	}
}
