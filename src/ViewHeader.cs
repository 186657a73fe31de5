/*
 * A tab-style header that fills itself with a tiled background image chosen from its flags,
 * outlines itself with a 1-pixel black border, and draws its title on top. A title wider than the
 * control is ellipsis-trimmed, and a tooltip with the full text is attached. The Title, Dynamic
 * and Active setters only store their values, so the change shows at the next repaint. The mouse
 * handlers update the hover and press flags and call Refresh.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	public class ViewHeader : System.Windows.Forms.UserControl
	{
		#region Fields
		/// <summary>
		/// Added to the x position after a negative titleLeft has been clamped to 0.
		/// </summary>
		private readonly int NAME_LEFT_BUFFER = 2;                

		/// <summary>
		/// The pen and brush live as long as the control and are released in Dispose.
		/// </summary>
		Pen borderPen = new Pen(new SolidBrush(Color.Black),1);
		SolidBrush titleBrush = new SolidBrush(Color.White);
		
		/// <summary>
		/// Static, so one font is shared by every ViewHeader; Dispose does not release it.
		/// </summary>
		private static Font NameFont = new Font("Arial",9,FontStyle.Bold,GraphicsUnit.Point,0);
		/// <summary>
		/// Cleared and set up again on every title paint.
		/// </summary>
		ToolTip tooltip = new ToolTip();
		#endregion

		#region Variables
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Replaced on every background paint; the previous brush is released first.
		/// </summary>
		private TextureBrush textureBrush = null;
		private Bitmap  activeBackground      = null;
		private Bitmap  overBackground         = null;
		private Bitmap  clickedBackground      = null;
		private Bitmap  inactiveBackground     = null;
		private string title;
		private bool over = false;
		private bool clicked = false;
		private bool active = false;
		/// <summary>
		/// True by default, so the background follows the active and hover state; false always uses
		/// the active image.
		/// </summary>
		private bool dynamic = true;
		#endregion

		#region Properties
		public string Title
		{
			get { return this.title; }
			set { 
				this.title = value;
			}
		}
		public bool Dynamic
		{
			get { return this.dynamic; }
			set
			{
				this.dynamic = value;
			}
		}
		public bool Active
		{
			get {return this.active; }
			set {
				this.active = value;
			}
		}
		#endregion
		
        #region Initialization
        public ViewHeader()
		{
			InitializeComponent();
			SetStyle(ControlStyles.UserPaint 
				// reduces visible flashing as much as possible.
				| ControlStyles.ResizeRedraw
				// prevent control's background from being erased before 
				// paint event
				| ControlStyles.AllPaintingInWmPaint
				// reduce flashing
				| ControlStyles.DoubleBuffer, true);

			// Loaded as resources scoped to the type's namespace; a missing name makes the
			// constructor throw.
			activeBackground   = new Bitmap(this.GetType(),"TabSelectedBG.png");
			overBackground     = new Bitmap(this.GetType(),"TabOverBG.png");
			inactiveBackground = new Bitmap(this.GetType(),"TabInactiveBG.png");
			MouseEnter +=new EventHandler(ViewHeader_MouseEnter);
			MouseLeave +=new EventHandler(ViewHeader_MouseLeave);
			MouseDown +=new MouseEventHandler(ViewHeader_MouseDown);
			MouseUp +=new MouseEventHandler(ViewHeader_MouseUp);
		}
        #endregion

        #region Overrides
        /// <summary>
        /// The border is drawn after the background so it stays visible, and the title is drawn
        /// last.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) 
		{
			base.OnPaint (e);
			Graphics g = e.Graphics;

			DrawItemBackground(g);
			DrawBorder(g);
			DrawTitle(g);
			
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (titleBrush != null)
				{
					titleBrush.Dispose();
				}
				if (borderPen != null)
				{
					borderPen.Dispose();
				}
				if (tooltip != null)
				{
					tooltip.Dispose();
				}
				if (textureBrush != null)
				{
					textureBrush.Dispose();
				}
				if (activeBackground != null)
				{
					activeBackground.Dispose();
				}
				if (inactiveBackground != null)
				{
					inactiveBackground.Dispose();
				}
				if (overBackground != null)
				{
					overBackground.Dispose();
				}
				if (clickedBackground != null)
				{
					clickedBackground.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion

        #region Drawing
        private void DrawTitle(Graphics g) 
		{
			// Clearing first means a title that now fits, after a resize or rename, loses its old
			// tooltip.
			tooltip.RemoveAll();
		
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			SizeF textSize = g.MeasureString(this.Title, NameFont);			

            // Negative when the title is wider than the control, e.g. width 216 and text 250 give
            // (216 - 250) / 2 = -17; such a title starts at the left edge instead.
            int titleLeft = Convert.ToInt32(((this.ClientRectangle.Width - textSize.Width) / 2));            
            if(titleLeft < 0)
                titleLeft = 0;
            int titleTop = Convert.ToInt32((this.ClientRectangle.Height - textSize.Height) / 2);
			Point titlePoint = new Point(titleLeft + this.NAME_LEFT_BUFFER, titleTop);

			Rectangle titleRectangle;

			// Space from titleLeft to the right edge: with the numbers above 216 - 0 = 216, less
			// than 250, so the text is ellipsis-trimmed and the tooltip set. A 100-wide title
			// gives titleLeft 58 and space 158, and fits.
			int textSpace = (this.ClientRectangle.Width - (this.ClientRectangle.Location.X + titleLeft));

			
			if(textSize.Width > textSpace)
			{
				// Limiting the width to textSpace is what lets the ellipsis trimming apply.
				titleRectangle = new Rectangle(titlePoint, new Size(textSpace,(int)textSize.Height));
				tooltip.SetToolTip(this, title);
				// In milliseconds: the tip shows after 1 second, hides after 5 seconds and reshows
				// after 0.5 seconds; these are set again on each overflowing paint.
				tooltip.AutoPopDelay = 5000;
				tooltip.InitialDelay = 1000;
				tooltip.ReshowDelay = 500;
			}
			else
				titleRectangle = new Rectangle(titlePoint, new Size(Convert.ToInt32(textSize.Width) + 10, (int)textSize.Height));

			g.SmoothingMode = SmoothingMode.HighQuality;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

			StringFormat sf = new StringFormat();
			sf.Trimming = StringTrimming.EllipsisCharacter;
			// Near alignment starts the text at titlePoint; the centring comes from titleLeft, not
			// from the format.
			sf.Alignment = StringAlignment.Near;
			Point lineShadowPoint = new Point(titleRectangle.Location.X + 1, titleRectangle.Location.Y + 1);
			Rectangle shadowRect = new Rectangle(lineShadowPoint,titleRectangle.Size);
			SolidBrush brush;
			// Active gets white text over a one-pixel-offset translucent black shadow; inactive
			// gets plain black text.
			if(active)
				brush = new SolidBrush(Color.White);
			else
				brush = new SolidBrush(Color.Black);
			if(active)
			{
				using(SolidBrush shadowBrush = new SolidBrush(Color.FromArgb(200,Color.Black)))
					g.DrawString(this.title, NameFont, shadowBrush, shadowRect,sf);
			}
			g.DrawString(this.title,NameFont,brush,titleRectangle,sf);
			brush.Dispose();
			sf.Dispose();
		}
		private void DrawItemBackground(Graphics g)
		{
			// The previous paint's brush is released before the next one replaces it.
			if(textureBrush != null)
				textureBrush.Dispose();
			// Active takes priority over hover; hover matters only when Dynamic is true and Active
			// is false.
			if(dynamic)
			{
				if(active)
					textureBrush = new TextureBrush(this.activeBackground);
				else if(over)
					textureBrush = new TextureBrush(this.overBackground);
				else
					textureBrush = new TextureBrush(this.inactiveBackground);
			}
			else
				textureBrush = new TextureBrush(activeBackground);

			int left = this.ClientRectangle.Location.X + 1;
			int top = this.ClientRectangle.Location.Y + 1;
			
            Point backgroundLocation = new Point(left, top);
			Size size = new Size(this.ClientRectangle.Width - 2, this.ClientRectangle.Height - 2);

			Rectangle backgroundRectangle = new Rectangle(backgroundLocation,size);
			// Covers the whole client area; DrawBorder then paints over the outer pixels.
			g.FillRectangle(textureBrush,this.ClientRectangle);
		}

		/// <summary>
		/// A 1-pixel pen covers width + 1 pixels, so at 216 by 22 the 215 by 21 rectangle ends on
		/// the last column and row.
		/// </summary>
		private void DrawBorder(Graphics g)
		{			
			Size borderSize = new Size(this.ClientRectangle.Width -1, this.ClientRectangle.Height -1);
			Rectangle borderRectangle = new Rectangle(this.ClientRectangle.Location,borderSize);
			g.DrawRectangle(borderPen, borderRectangle);
		}


		#endregion

		#region Initialization
		/// <summary>
		/// The blue back colour is hidden, because the background fill covers the whole client
		/// area.
		/// </summary>
		private void InitializeComponent()
		{
			this.BackColor = Color.Blue;
			this.Name = "ViewHeader";
			this.Size = new System.Drawing.Size(216, 22);
		}
		#endregion

		#region Events
		/// <summary>
		/// Hover changes the background only when Dynamic is true and Active is false.
		/// </summary>
		private void ViewHeader_MouseEnter(object sender, EventArgs e) 
		{
			over = true;
			Refresh();
		}
		private void ViewHeader_MouseLeave(object sender, EventArgs e) 
		{
			over = false;
			Refresh();
		}
		private void ViewHeader_MouseDown(object sender, MouseEventArgs e) 
		{
			clicked = true;
			Refresh();
		}
		private void ViewHeader_MouseUp(object sender, MouseEventArgs e) 
		{
			clicked = false;
			Refresh();
		}
		#endregion
	}
}
