/*
 * Holds a name and four bitmaps for a button's active, inactive, hover and click states.
 */
using System.Drawing;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Summary description for TangoButtonInfo.
	/// </summary>
	public class TangoButtonInfo
	{
		private string _name = "";
		/// <summary>
		/// These public fields are the backing store for the matching properties, so writing
		/// through either one changes the same bitmap.
		/// </summary>
		public Bitmap active, inActive, over, click;
		public TangoButtonInfo(string name, Bitmap active, Bitmap inactive, Bitmap over, Bitmap click)
		{
			this._name = name;
			this.active = active;
			this.inActive = inactive;
			this.over = over;
			this.click = click;
		}
		public string Name
		{
			get{return _name;}
			set{_name = value;}
		}
		public Bitmap Active
		{
			get{return active;}
			set{active = value;}
		}
		public Bitmap InActive
		{
			get{return inActive;}
			set{inActive = value;}
		}
		public Bitmap Over
		{
			get{return over;}
			set{over = value;}
		}
		public Bitmap Click
		{
			get{return click;}
			set{click = value;}
		}

	}
}
