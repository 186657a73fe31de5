using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// The account nickname under a drop box. Drops on it count as drops on the box.
	/// </summary>
	public class AccountLabel : Label
	{
		private string nickname = "";

		public AccountLabel()
		{
			this.AllowDrop = true;
			this.BackColor = Color.Transparent;
			this.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
			this.Size = new Size(142, 16);
			this.TextAlign = ContentAlignment.MiddleCenter;
		}

		public string Nickname
		{
			get { return nickname; }
			set
			{
				nickname = value;
				this.Text = value;
			}
		}
	}
}
