using System;
using System.Windows.Forms;
using System.Drawing;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Summary description for TangoButton.
	/// </summary>
	public class TangoButton : PictureBox
	{
		#region Class Members
		/// <summary>
		/// Writing this field directly skips the image swap done by the Active property.
		/// </summary>
		public bool active;
		private Bitmap ActiveBitmap;
		private Bitmap InactiveBitmap;
		private Bitmap ClickBitmap;
		private Bitmap overBitmap;
		private bool over;
		private MouseButtons button;

		private ClickEvent ClickEvent;

		#endregion

		#region Constructors
		public TangoButton()
		{
			this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
			over = false;
		}

		/// <summary>
		/// The bitmaps are: active for idle, inactive for disabled, click for pressed and over for
		/// hover. The active bitmap must not be null, because it sets the control's size. name
		/// becomes Name and is passed back to clickEvent.
		/// </summary>
		public TangoButton(Bitmap active, Bitmap inactive, Bitmap click, Bitmap overBM, string name, bool state, ClickEvent clickEvent)
		{
			this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
			//Configure the size of the control to match the bitmap
			this.BackColor = Color.Transparent;

			
			//Configure event handlers
			this.MouseEnter += new System.EventHandler(this.TangoButton_MouseEnter);
			this.MouseLeave += new System.EventHandler(this.TangoButton_MouseLeave);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TangoButton_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TangoButton_MouseUp);
			this.MouseMove += new MouseEventHandler(this.TangoButton_MouseMove);
			this.Click += new System.EventHandler(this.TangoButton_Click);
			this.ClickEvent = clickEvent;
			//Load our bitmaps into memory
			ActiveBitmap = active;
			InactiveBitmap = inactive;
			ClickBitmap = click;
			overBitmap = overBM;
			this.Size = ActiveBitmap.Size;
			this.Name = name;
			//Initialize our state as "not over"
			this.Active = state;
			over = false;
		}
		#endregion
		#region Methods
		#region Event Handlers
		/// <summary>
		/// Called when the mouse cursor enters the bounds of this control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TangoButton_MouseEnter(object sender, EventArgs e)
		{
			// Every mouse handler checks active, so an inactive button keeps its inactive image
			// and never raises ClickEvent.
			if (active)
			{
				Image = (Image) overBitmap;
				over = true;
			}
		}
		
		/// <summary>
		/// Called when the mouse cursor leaves the bounds of this control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TangoButton_MouseLeave(object sender, EventArgs e)
		{
			if (active)
			{
				Image = (Image)ActiveBitmap;
				over = false;
			}
		}
			
		/// <summary>
		/// Called when the mouse button has been depressed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TangoButton_MouseDown(object sender, MouseEventArgs e)
		{
			if (active)
			{
				Image = (Image)ClickBitmap;
				// The button is remembered here because the Click event does not say which button
				// was used.
				button = e.Button;
			}
		}
		
		protected void TangoButton_MouseUp(object sender, MouseEventArgs e)
		{
			if (active)
			{
				Image = (Image) overBitmap;
			}
		}
		
		private void TangoButton_Click(object sender, EventArgs e)
		{
			if (active)
			{
				// Only left and right clicks reach clickEvent, which must be non-null for an
				// active button.
				if (button == MouseButtons.Left || button == MouseButtons.Right)
				{
					this.ClickEvent(this.Name);
				}
			}
		}
		private void TangoButton_MouseMove(object sender, MouseEventArgs e)
		{
			// While the mouse is captured, dragging outside shows the idle image. Coming back
			// inside with a button held shows the pressed image again.
			if (!this.ClientRectangle.Contains(e.X, e.Y))
			{
				if (active)
				{
					Image = (Image) ActiveBitmap;
					return;
				}
			}
			if (active)
			{
				if(e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
				{
					Image = (Image)ClickBitmap;
					return;
				}
				Image = (Image) overBitmap;
			}
		}
		#endregion
		#endregion

		#region Properties
		public bool Active
		{
			get {return active;}
			// Refresh repaints at once so that the new image shows.
			set {active = value; if(active) Image = (Image) ActiveBitmap; else Image = (Image) InactiveBitmap; this.Refresh();}
		}
		public bool Over
		{
			get {return over;}
			set {this.over = value;}
		}
		public MouseButtons Button
		{
			get {return button;}
			set {}
		}
		#endregion
	}
}
