/*
 * Draws a fixed-height combo box list by hand. For each item the DrawItem handler picks a
 * background: the selected bitmap for the highlighted row, the stripe bitmap for even rows, or the
 * system background for odd rows. It then draws the item's text, or the title when the index is
 * -1, trimmed with an ellipsis and shifted right by the item's position in the indent list.
 * Opening the list grows the control to one row height per item and sets the dropped flag, which a
 * selection change clears.
 */
namespace Selnodor.TangoDropBox
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public class ExportDropDown : System.Windows.Forms.ComboBox
	{
		const int ITEM_HEIGHT = 22;
		const int ITEM_WIDTH = 244;
		const int ICON_SIDE_BUFFER = 4;
		const int ICON_TOP_BUFFER = 4;
		const int TEXT_TOP_BUFFER = 3;
		const int TEXT_RECT_HEIGHT = 16;		
		const int OFFSET = 8;
		
		
		private System.ComponentModel.Container components;
		private Bitmap icon;
		private Bitmap itemBackground;
		private Bitmap itemSelectedBackground;
		private ArrayList indents = new ArrayList();
		private Font font = new Font("Arial", 9.75f,FontStyle.Bold,GraphicsUnit.Point, ((Byte)(0)));	
		private string title = string.Empty;
		private bool dropped;

		public ExportDropDown() 
		{
			this.Font = this.font;
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.DrawMode = DrawMode.OwnerDrawFixed;
			// DrawItem fires only because DrawMode is owner-drawn above; without that, the default
			// drawing would be used and the bitmaps and indents would be ignored.
			this.DrawItem += new DrawItemEventHandler(ExportDropDown_DrawItem);
			this.DropDown += new EventHandler(ExportDropDown_DropDown);
			this.ItemHeight = ITEM_HEIGHT;
			this.DropDownWidth = ITEM_WIDTH;
			this.Width = ITEM_WIDTH;
			this.Height = ITEM_HEIGHT;
			// Both bitmaps are loaded from resources embedded beside this type, so a missing
			// resource makes the constructor throw.
			this.itemBackground = new System.Drawing.Bitmap(this.GetType(), "ComboDropdownBG.png");
			this.itemSelectedBackground = new System.Drawing.Bitmap(this.GetType(), "ComboSelectBG.png");
			this.SelectedIndexChanged+=new EventHandler(ExportDropDown_SelectedIndexChanged);
		}

		private void ExportDropDown_DrawItem(object sender, DrawItemEventArgs e)
		{ 
			Graphics g = e.Graphics;
			Brush brush;
			
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			{
				if (e.Index != -1)
				{
					Rectangle rect = new Rectangle(new Point(e.Bounds.X,e.Bounds.Y), e.Bounds.Size);
					System.Drawing.TextureBrush selectBackgroundBrush = new System.Drawing.TextureBrush(this.itemSelectedBackground);
					
					g.FillRectangle(selectBackgroundBrush, rect);
					selectBackgroundBrush.Dispose();
				}
				else
					e.DrawBackground();
				brush = new SolidBrush(Color.White);
			}
			else
			{
				if (e.Index != -1)
				{
					// Unselected even rows get the stripe texture and odd rows the plain
					// background, which gives alternating rows; index -1 draws no background here.
					if(e.Index %2 ==0)
					{
						Rectangle rect = new Rectangle(new Point(e.Bounds.X,e.Bounds.Y), e.Bounds.Size);
						System.Drawing.TextureBrush backgroundBrush = new System.Drawing.TextureBrush(this.itemBackground);
					
						g.FillRectangle(backgroundBrush, rect);
						backgroundBrush.Dispose();
	
					}
					else
						e.DrawBackground();
				}
				brush = new SolidBrush(Color.Black);
			}
			// Example: with bounds at X 0 and width 244, an item listed second in indents gives x
			// = 0 + 8*2 + 4 = 20, then 24 after the second buffer, so the text box is 244 - 0 - 24
			// = 220 wide.
			int x=e.Bounds.X + OFFSET*Indent(e.Index)+ICON_SIDE_BUFFER;
			int y=e.Bounds.Y;
			
			if (e.Index == -1)
				x= ICON_SIDE_BUFFER;
			x+=ICON_SIDE_BUFFER;
			Rectangle textRect = new Rectangle(new Point(x, y+TEXT_TOP_BUFFER), new Size(e.Bounds.Width - e.Bounds.X - x, TEXT_RECT_HEIGHT));
			g.TextRenderingHint=System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			
			StringFormat drawFormat = new StringFormat();
			drawFormat.Trimming = StringTrimming.EllipsisCharacter;
			if (e.Index==-1)
				g.DrawString(this.title, this.font, brush, textRect, drawFormat);
			else
				g.DrawString(Items[e.Index].ToString(), this.font, brush, textRect, drawFormat);
			brush.Dispose();
			drawFormat.Dispose();
		}

		/// <summary>
		/// Returns the 1-based position of index in the indent list, or 0 when it is absent; with
		/// indents [3, 7], index 7 gives 2.
		/// </summary>
		private int Indent(int index)
		{
			int retVal=1;
			foreach (int ind in this.indents)
			{
				if (ind==index)
					return retVal;
				retVal++;
			}
			return 0;
		}

		private void ExportDropDown_DropDown(object sender, EventArgs e)
		{
			// The height is one row per item, so five items give 22 * 5 = 110.
			this.Size = new Size(this.Width, ITEM_HEIGHT*Items.Count);
			this.dropped=true;
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExportView));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Name = "ExportView";
			this.ResumeLayout(false);

		}

		private void ExportDropDown_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.dropped=false;
		}

	}
}
