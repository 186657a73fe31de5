using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// This is the display object for an account in the accounts view.  It shows
	/// the accounts nickname, and a locked icon if needed.  WHen that icon is
	/// required, this object also supplies it.
	/// </summary>
	public class TangoAccountsViewCell : System.Windows.Forms.UserControl
	{
		private const int CELL_HEIGHT = 23;
		private const int CELL_WIDTH = 160;

		/// <summary>
		/// The spacing required around the nickname displayed in the account.
		/// </summary>
		private const int NAME_LEFT_BUFFER = 4;
		private const int NAME_TOP_BUFFER = 4;
		private const int NAME_RIGHT_BUFFER = 24;
		
		/// <summary>
		/// The spaceing required from the right and from the top of the space for
		/// the lock glyph to display.
		/// </summary>
		private const int LOCK_RIGHT_BUFFER = 16;
		private const int LOCK_TOP_BUFFER = 6;
		
		private int index;
		private TextureBrush textureBrush;
		private Bitmap overBackground;
		private Bitmap clickedBackground;
		private Bitmap selectedBackground;
		private String nickname = "Nickname";
		private bool over;
		private bool clicked;
		private bool selected;
		/// <summary>
		/// The font is static and shared by every cell.
		/// </summary>
		private static Font NameFont = new Font("Arial", 9, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
		private ToolTip tooltip = new ToolTip();
		private bool selectable = true;
		private bool locked = true;
		private Bitmap padlock_active;
		private Bitmap padlock_over;
		private Rectangle lockRect;

		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem deleteMenuItem;

		public bool Locked
		{
			get { return locked; }
			set
			{
				locked = value;
				this.Refresh();
			}
		}
		public TangoAccountsViewCell()
		{
			SetStyle(ControlStyles.UserPaint
			         | ControlStyles.ResizeRedraw
			         | ControlStyles.SupportsTransparentBackColor
			         | ControlStyles.AllPaintingInWmPaint
			         | ControlStyles.DoubleBuffer, true);

			InitializeComponent();
			// Transparent BackColor needs SupportsTransparentBackColor, so SetStyle must run
			// before this line or WinForms rejects the color.
			this.BackColor = Color.Transparent;

			this.Paint += new PaintEventHandler(TangoAccountsViewCell_Paint);
			// This must follow InitializeComponent, which sets a 150x130 size that this line
			// replaces.
			this.Size = new Size(CELL_WIDTH,CELL_HEIGHT);
			// Bitmap(Type, string) loads a resource embedded in the type's assembly under its
			// namespace, and throws if the name is absent.
			overBackground = new Bitmap(this.GetType(),"AccountsSelectOver.png");
			clickedBackground = new Bitmap(this.GetType(),"FavoritesItemClick.png");
			selectedBackground = new Bitmap(this.GetType(),"FavoritesItemOver.png");
			
			this.MouseEnter += new EventHandler(TangoAccountsViewCell_MouseEnter);
			this.MouseLeave += new EventHandler(TangoAccountsViewCell_MouseLeave);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TangoAccountsViewCell_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TangoAccountsViewCell_MouseUp);
			this.Click += new EventHandler(this.TangoAccountsViewCell_Click);
			
			padlock_active = new Bitmap(this.GetType(),"PadlockSmall.png");
			padlock_over = new Bitmap(this.GetType(),"PadlockSmallWhite.png");
		}
		private void TangoAccountsViewCell_Paint(object sender, PaintEventArgs e)
		{
			// Tooltips are cleared on every paint, so a nickname that fits again no longer keeps a
			// tooltip from an earlier, narrower paint.
			tooltip.RemoveAll();
			
			Graphics g = e.Graphics;
			
			// Draw Selected or Over Background if appropriate.
			DrawItemBackground(g);
			
			// Text color: White when selected, Black when enabled, Gray otherwise.
			SolidBrush textBrush;
			// Selected text is white to match the white padlock drawn on the selected background.
			if (selected)
				textBrush = new SolidBrush(Color.White);
			else if (this.Enabled)
				textBrush = new SolidBrush(Color.Black);
			else
				textBrush = new SolidBrush(Color.Gray);
			
			// Draw Lock if account is set to locked.
			if (locked)
				DrawLock(g);
			
			// Set high quality text rendering
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

			// Draw account nickname text
			Point textLocation = new Point(this.ClientRectangle.X+NAME_LEFT_BUFFER,this.ClientRectangle.Y+NAME_TOP_BUFFER);
			SizeF textSize = g.MeasureString(nickname, NameFont);
			// The text box leaves NAME_RIGHT_BUFFER free for the padlock; at 160 wide the text
			// gets 136 px and the lock starts at x = 144.
			Rectangle textRect = new Rectangle(textLocation,new Size(this.ClientRectangle.Width-NAME_RIGHT_BUFFER,(int)(textSize.Height)));

			// If the text size in the x dimension is larger than the available space, put up a tool tip that
			// contains the account nickname.
			if (textSize.Width>this.ClientRectangle.Width-NAME_RIGHT_BUFFER)
			{
				// The tooltip covers the whole cell and is set only when the measured nickname is
				// wider than its box.
				this.tooltip.SetToolTip(this, nickname);
				// Some user defined medim-long delay values.
				this.tooltip.AutoPopDelay = 5000;
				this.tooltip.InitialDelay = 1000;
				this.tooltip.ReshowDelay = 500;
			}
			
			StringFormat stringFormat = new StringFormat();
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			// EllipsisCharacter trims text that overflows textRect, which is why the full name
			// goes in the tooltip.
			g.DrawString(nickname, NameFont, textBrush, textRect, stringFormat);
			textBrush.Dispose();
			stringFormat.Dispose();
		}
		
		/// <summary>
		/// Draws the padlock that represents the locked state, which is stored as in instance varaible
		/// </summary>
		/// <param name="g">The display graphics context.</param>
		private void DrawLock(Graphics g)
		{
			// Calculate placement of the lock in the upper right hand corner.
			lockRect = new Rectangle(this.ClientRectangle.Width-LOCK_RIGHT_BUFFER,LOCK_TOP_BUFFER,padlock_active.Width,padlock_active.Height);
			// If the background is highlighted, draw a reversed out lock (i.e. white)
			if (selected)
				g.DrawImage(padlock_over,lockRect);
				// Otherwise, draw the normal graphic.
			else
				g.DrawImage(padlock_active,lockRect);
		}
		
		/// <summary>
		/// Selects and draws the currently required background.  The graphics are selected by the current state of the
		/// display object.
		/// </summary>
		/// <param name="g">The context to draw on.</param>
		private void DrawItemBackground(Graphics g)
		{
			// Draw the Selected Background
			if (selected)
			{
				textureBrush = new TextureBrush(selectedBackground);
			}
			// Otherwise, if the mouse is over us, use one of the other backgrounds, if defined.
			else if (over)
			{
				// If the mouse button is down, draw the clicked background.
				if (clicked)
                {
                    textureBrush = new TextureBrush(clickedBackground);
                }
				// Otherwise, just draw the "mouse over" background.
				else
                {
                    textureBrush = new TextureBrush(overBackground);
                }
            }
			// Draw the background graphic.
			if (textureBrush!=null)
			{
				// A brush is created only when selected or hovered, so a cell in neither state
				// paints no background and stays transparent.
				g.FillRectangle(textureBrush,this.ClientRectangle);
				textureBrush.Dispose();
				// Nulling after Dispose keeps the next paint from reusing a disposed brush when no
				// state calls for a background.
				textureBrush = null;
			}
		}
		private void TangoAccountsViewCell_MouseEnter(object sender, System.EventArgs e)
		{
			// Turn on "mouse over" flags when mouse goes over us.			
			this.over = true;
			this.Refresh();
		}
		private void TangoAccountsViewCell_MouseLeave(object sender, System.EventArgs e)
		{
			// Turn off "mouse over" flags when mouse goes off us.			
			this.over = false;
			this.Refresh();
		}
		private void TangoAccountsViewCell_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only the left button shows the pressed background; the right button is handled on
			// release.
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				this.clicked = true;
				this.Refresh();
			}
		}
		private void TangoAccountsViewCell_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Turn off "mouse clicked" flags when the mouse button is released.
			this.clicked = false;
			this.Refresh();
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// e.X and e.Y are client coordinates, which is what Show expects relative to this
				// control.
				contextMenu1.Show(this, new System.Drawing.Point(e.X, e.Y));
			}
			
		}
		// Widows Form Designer Stuff
		private void InitializeComponent()
		{
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.deleteMenuItem = new System.Windows.Forms.MenuItem();
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			                                                                          	this.deleteMenuItem});
			// 
			// deleteMenuItem
			// 
			this.deleteMenuItem.Index = 0;
			this.deleteMenuItem.Text = "Delete";
			this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
			// 
			// TangoAccountsViewCell
			// 
			this.Name = "TangoAccountsViewCell";
			this.Size = new System.Drawing.Size(150, 130);
		}
		#region Designtime Property - Display String
		/// <summary>
		/// This is the string that will be displayed in the account's display cell.
		/// It should be the account nickname.
		/// </summary>
		public String Nickname
		{
			get { return this.nickname; }
			// No repaint happens here; a new nickname shows at the next paint.
			set { this.nickname = value; }
		}
		#endregion
		#region Runtime Properties
		/// <summary>
		/// Index is used to maintain the link between this display object, 
		/// and the account that it represents in the userarray variable.
		/// The index is used mainly so that click events can change the top 
		/// level display.
		/// </summary>
		public int Index
		{
			get { return this.index; }
			set { this.index = value; }
		}
		/// <summary>
		/// Indicated whether the mouse button is down on this cell
		/// </summary>
		public bool Clicked
		{
			get { return this.clicked; }
			set { this.clicked = value; this.Refresh(); }
		}
		/// <summary>
		/// Indicates whether the mouse is over this cell.
		/// </summary>
		public bool Over
		{
			get { return this.over; }
			set { this.over = value; this.Refresh(); }
		}
		/// <summary>
		/// Indicates whether this cell is file selected.
		/// </summary>
		public bool Selected
		{
			get { return this.selected; }
			// Setting Selected also sets clicked to the same value, so deselecting clears any
			// pressed state left from the mouse.
			set { this.selected = value; this.clicked = value; this.Refresh(); }
		}
		/// <summary>
		/// Inidcates whether this cell should respond to clicks (i.e. should
		/// become selected when clicked.)
		/// </summary>
		public bool Selectable
		{
			get{ return selectable; }
			set	{ selectable = value; }
		}
		#endregion
		#region Click Events
		private void TangoAccountsViewCell_Click(object sender, System.EventArgs e)
		{
		}
		#endregion
		
		/// <summary>
		/// This expects the control three parents up to be a TangoAccountDialog; any other ancestor
		/// makes the cast throw.
		/// </summary>
		private void deleteMenuItem_Click(object sender, System.EventArgs e)
		{
			// Call settingsview's delete account
			((TangoAccountDialog)Parent.Parent.Parent).SettingsView.DeleteAccount(Index);
		}
	}
}
