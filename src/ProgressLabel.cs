using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// The progress of an upload session under a drop box: the current file of the total, and the
	/// percent of the current file. The FTP session sets it from its own threads.
	/// </summary>
	public class ProgressLabel : Label
	{
		private int percent;
		private int total;
		private int current;

		public ProgressLabel()
		{
			this.AllowDrop = true;
			this.BackColor = Color.Transparent;
			this.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
			this.Size = new Size(142, 16);
			this.TextAlign = ContentAlignment.MiddleCenter;
		}

		public int Percent
		{
			get { return percent; }
			set { percent = value; ShowProgress(); }
		}

		public int Total
		{
			get { return total; }
			set { total = value; ShowProgress(); }
		}

		public int Current
		{
			get { return current; }
			set { current = value; ShowProgress(); }
		}

		private void ShowProgress()
		{
			string text = current + " of " + total + " - " + percent + "%";
			if(this.InvokeRequired)
				this.BeginInvoke(new MethodInvoker(delegate { this.Text = text; }));
			else
				this.Text = text;
		}
	}
}
