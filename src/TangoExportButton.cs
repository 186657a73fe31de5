/*
 * A custom-drawn button that paints a background of three parts (left cap, tiled middle, right
 * cap), then a centred title, then an icon on top. The bitmaps come from four image sets
 * (inactive, active, hover, pressed) and two icon pairs, and the control's flags decide which are
 * used. The constructor loads every bitmap from embedded resources. The mouse handlers flip the
 * hover and press flags and call Refresh, so OnPaint redraws at once. Setting Active or Multi
 * rewrites the title text and repaints, while the Title setter only stores its value.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	public class TangoExportButton : System.Windows.Forms.UserControl
	{
		#region Constants
		//3 parts - left end, middle, right end
		private readonly int END_CAP_WIDTH = 20;  //pixel width of an end cap
		/// <summary>
		/// The caps are drawn at this fixed height whatever the control's height, while the tiled
		/// middle spans the full client height.
		/// </summary>
		private readonly int END_CAP_HEIGHT = 67; //height of each cap/middle image

		/// <summary>
		/// Offset of the icon's top-left corner; the icon is drawn at its own bitmap size.
		/// </summary>
		private readonly int ICON_BUFFER_LEFT = 8;
		private readonly int ICON_BUFFER_TOP = 2;

		/// <summary>
		/// Added after the title is centred, so the text sits 24 pixels right of true centre.
		/// </summary>
		private readonly int TITLE_BUFFER_LEFT = 24;

		/// <summary>
		/// Released in Dispose.
		/// </summary>
		private Font TitleFont = new Font("Arial", 9, FontStyle.Bold, GraphicsUnit.Point, 0);
		#endregion

		#region Variables
		//end caps and middle for different states
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// One left, middle and right image per state; DrawBackground picks a whole set.
		/// </summary>
		private Bitmap leftEndInactive = null;
		private Bitmap middleInactive  = null;
		private Bitmap rightEndInactive = null;

		private Bitmap leftEndActive   = null;
		private Bitmap middleActive    = null;
		private Bitmap rightEndActive  = null;

		private Bitmap leftEndOver = null;
		private Bitmap middleOver  = null;
		private Bitmap rightEndOver = null;

		private Bitmap leftEndClick   = null;
		private Bitmap middleClick    = null;
		private Bitmap rightEndClick  = null;
		
		/// <summary>
		/// The icon depends on active and multi only, never on hover or press.
		/// </summary>
		private Bitmap iconActive;
		private Bitmap iconInactive;
		private Bitmap iconMultiActive;
		private Bitmap iconMultiInactive;

		/// <summary>
		/// over and clicked are driven by the mouse handlers; active and multi are set through the
		/// properties.
		/// </summary>
		private bool active = false;
		private bool over = false;
		private bool clicked = false;
		private bool multi = false;
		/// <summary>
		/// Starts as the same placeholder that Active restores when set to false.
		/// </summary>
		private string title = "This button will be active when you select accounts to export";
		#endregion

		#region Properties
		/// <summary>
		/// Only false resets the title; true keeps whatever text is there. For example, setting
		/// Multi = true and then Active = false leaves the placeholder, while setting Active =
		/// false and then Multi = true shows the plural export wording even while the button is
		/// inactive.
		/// </summary>
		public bool Active
		{
			get { return this.active; }
			set { 
				this.active = value;
				if(!this.active)
					title = "This button will be active when you select accounts to export";
				Refresh();
			}
		}
		/// <summary>
		/// Each assignment overwrites the title with the singular or plural wording, replacing any
		/// text set through Title.
		/// </summary>
		public bool Multi
		{
			get { return this.multi; }
			set { 
				this.multi = value;
				if(multi)
					title = "Export selected accounts with these settings";
				else
					title = "Export selected account with these settings";
				Refresh();
			}
		}

		/// <summary>
		/// No repaint here, so new text appears only at the next paint.
		/// </summary>
		public string Title
		{
			get { return this.title; }
			set { this.title = value; }
		}

		#endregion

		#region Constructors
		public TangoExportButton()
		{
			InitializeComponent();
			// SupportsTransparentBackColor is needed because OnPaint sets BackColor to
			// Transparent; without this style that assignment throws.
			SetStyle(ControlStyles.UserPaint
				// reduces visible flashing as much as possible.				
				| ControlStyles.ResizeRedraw
				| ControlStyles.SupportsTransparentBackColor
				// prevent control's background from being erased before 
				// paint event
				| ControlStyles.AllPaintingInWmPaint
				// reduce flashing
				| ControlStyles.DoubleBuffer, true);

			// Bitmap(Type, string) reads a manifest resource scoped to the type's namespace; if a
			// resource is missing, the constructor throws.
			leftEndClick = new Bitmap(this.GetType(),"ExportLeftClick.png");
			middleClick  = new Bitmap(this.GetType(),"ExportBGClick.png");
			rightEndClick = new Bitmap(this.GetType(),"ExportRightClick.png");
				
			leftEndOver = new Bitmap(this.GetType(),"ExportLeftOver.png");
			middleOver  = new Bitmap(this.GetType(),"ExportBGOver.png");
			rightEndOver = new Bitmap(this.GetType(),"ExportRightOver.png");

			leftEndInactive = new Bitmap(this.GetType(),"ExportLeftInactive.png");
			middleInactive  = new Bitmap(this.GetType(),"ExportBGInactive.png");
			rightEndInactive = new Bitmap(this.GetType(),"ExportRightInactive.png");
				
			leftEndActive = new Bitmap(this.GetType(),"ExportLeftActive.png");
			middleActive  = new Bitmap(this.GetType(),"ExportBGActive.png");
			rightEndActive = new Bitmap(this.GetType(),"ExportRightActive.png");
				
			iconActive = new Bitmap(this.GetType(),"ExportIconActive.png");
			iconInactive = new Bitmap(this.GetType(),"ExportIconInactive.png");
			iconMultiActive = new Bitmap(this.GetType(),"ExportIconMutiActive.png");
			iconMultiInactive = new Bitmap(this.GetType(),"ExportIconMutiInactive.png");
				
			// Mouse state changes only update flags and repaint; what is drawn is decided in
			// DrawBackground.
			MouseEnter += new EventHandler(TangoExportButton_MouseEnter);
			MouseLeave += new EventHandler(TangoExportButton_MouseLeave);
			MouseDown  += new MouseEventHandler(TangoExportButton_MouseDown);
			MouseUp    += new MouseEventHandler(TangoExportButton_MouseUp);
		}

		#endregion

		#region Overrides
		/// <summary>
		/// Any exception while drawing is caught and dropped, so a failed paint leaves the control
		/// partly drawn instead of propagating.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) 
		{
			try
			{
				base.OnPaint (e);

				this.BackColor = Color.Transparent;
			
				// The icon is drawn last so it lies over the background and the title.
				DrawBackground(e.Graphics);
				DrawTitle(e.Graphics);
				DrawIcon(e.Graphics);
			}
			catch(Exception)
			{
			}
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{					
					components.Dispose();
				}
				if (TitleFont != null) 
				{
					TitleFont.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion

        #region DrawMethods
        /// <summary>
        /// Picks by active first, then multi, and draws the chosen icon unscaled at
        /// ICON_BUFFER_LEFT, ICON_BUFFER_TOP.
        /// </summary>
        private void DrawIcon(Graphics g) 
		{
			Bitmap icon;

			if(active)
				if(multi)
					icon = iconMultiActive;
				else
					icon = iconActive;
				
			else
				if(multi)
					icon = iconMultiInactive;
				else
					icon = iconInactive;

			Rectangle iconRectangle = new Rectangle(ICON_BUFFER_LEFT,ICON_BUFFER_TOP,icon.Width,icon.Height);
			g.DrawImage(icon,iconRectangle);
		}        
        /// <summary>
        /// Inactive ignores hover and press. When active, the pressed set shows only while the
        /// pointer is also over the control, otherwise the hover set or the plain active set. At
        /// the default width of 440, the left cap covers x 0 to 20, the right cap x 420 to 440, and
        /// the middle is tiled over x 20 with width 400.
        /// </summary>
        private void DrawBackground(Graphics g) 
		{
			Bitmap left;
			Bitmap middle;
			Bitmap right;
			
			if(active)
			{
				if(over)
				{
					if(clicked)
					{
						left   = leftEndClick;
						middle = middleClick;
						right  = rightEndClick;
					}
					else
					{
						left   = leftEndOver;
						middle = middleOver;
						right  = rightEndOver;
					}
				}
				else
				{
					left   = leftEndActive;
					middle = middleActive;
					right  = rightEndActive;	
				}
			}
			else
			{
				left   = leftEndInactive;
				middle = middleInactive;
				right  = rightEndInactive;
			}

			//a size for all the end caps
			Size endCapSize = new Size(END_CAP_WIDTH, END_CAP_HEIGHT);

			//draw the left end cap
			Point leftLocation = new Point(this.ClientRectangle.X,this.ClientRectangle.Y);            
            g.DrawImage(left, new Rectangle(leftLocation, endCapSize));            

			//draw the right end cap
			Point rightLocation = new Point(this.ClientRectangle.Width - END_CAP_WIDTH, this.ClientRectangle.Y);
            g.DrawImage(right, new Rectangle(rightLocation, endCapSize));
            
			//draw the middle with a texture brush
			Point middleLocation = new Point(this.ClientRectangle.X + END_CAP_WIDTH, this.ClientRectangle.Y);
			Size middleSize = new Size(this.ClientRectangle.Width - (END_CAP_WIDTH * 2), this.ClientRectangle.Height);
			Rectangle middleRectangle = new Rectangle(middleLocation,middleSize);

			// A new brush is made on each paint and released by the using block.
			using (TextureBrush tb = new TextureBrush(middle))
			{
				g.FillRectangle(tb,middleRectangle);
			}
		}        
        /// <summary>
        /// With width 440 and a text width of 300, titleLeft is (440 - 300) / 2 + 24 = 94. With
        /// height 67 and a text height of 15, titleTop is (67 - 15) / 2 = 26.
        /// </summary>
        private void DrawTitle(Graphics g) 
		{
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			SizeF textSize = g.MeasureString(this.Title, TitleFont);

            int titleLeft = Convert.ToInt32(((this.ClientRectangle.Width - textSize.Width) / 2)) + TITLE_BUFFER_LEFT;
            int titleTop = Convert.ToInt32((this.ClientRectangle.Height - textSize.Height) / 2);
            Point titlePoint = new Point(titleLeft, titleTop);
			
			int textSpace = (this.ClientRectangle.Width - this.ClientRectangle.Location.X - titleLeft);

			// The box is 10 pixels wider than the measured text, so the title is centred inside it
			// and is not trimmed to the control's width.
			Rectangle titleRectangle = new Rectangle(titlePoint,new Size(Convert.ToInt32(textSize.Width)+10,(int)textSize.Height));

			g.SmoothingMode = SmoothingMode.HighQuality;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

			StringFormat sf = new StringFormat();
			sf.Trimming = StringTrimming.EllipsisCharacter;
			sf.Alignment = StringAlignment.Center;
			Point lineShadowPoint = new Point(titleRectangle.Location.X + 1, titleRectangle.Location.Y + 1);
			Rectangle shadowRect = new Rectangle(lineShadowPoint,titleRectangle.Size);
			SolidBrush brush;
			// Active draws white text over a black shadow at 200 alpha, offset by one pixel and
			// drawn first; inactive draws plain black text.
			if(active)
				brush = new SolidBrush(Color.White);
			else
				brush = new SolidBrush(Color.Black);
			if(active)
			{
				using(SolidBrush shadowBrush = new SolidBrush(Color.FromArgb(200,Color.Black)))
					g.DrawString(this.Title, TitleFont, shadowBrush, shadowRect,sf);
			}
			g.DrawString(this.Title,TitleFont,brush,titleRectangle,sf);
			// The text brush and format are created on each call and released here.
			brush.Dispose();
			sf.Dispose();
		}
        #endregion

        #region Initialization
        /// <summary>
        /// The default 440 by 67 size matches the cap height, so caps and middle line up at this
        /// size.
        /// </summary>
        private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TangoExportButton
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "TangoExportButton";
			this.Size = new System.Drawing.Size(440, 67);
			this.ResumeLayout(false);
		}
        #endregion

        #region Events
        private void TangoExportButton_MouseEnter(object sender, EventArgs e) 
		{
			over = true;
			Refresh();
		}

		private void TangoExportButton_MouseLeave(object sender, EventArgs e) 
		{
			over = false;
			Refresh();
		}

		/// <summary>
		/// The pressed look shows only while over is also true; see DrawBackground.
		/// </summary>
		private void TangoExportButton_MouseDown(object sender, MouseEventArgs e) 
		{
			clicked = true;
			Refresh();
		}

		/// <summary>
		/// The flag is cleared even if the button is released after the pointer has left.
		/// </summary>
		private void TangoExportButton_MouseUp(object sender, MouseEventArgs e) 
		{
			clicked = false;
			Refresh();
		}
		#endregion

	
	}
}
