/*
 * Draws a header strip that shows a folder icon and a folder name over a background built from
 * three embedded images. The constructor loads those images and hooks the Paint event. Each paint
 * draws the background first, then the icon and name on top. If they fit, icon and name are
 * centered and any tooltip is removed; if not, they are left-aligned and the full name goes into a
 * tooltip. Setting FolderName stores the text and repaints at once, so the tooltip always matches
 * the latest paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Selnodor.TangoDropBox
{
    public class TangoDirectoryHeader : UserControl
    {
        private const int ICON_RIGHT_BUFFER = 2;
        private const int ICON_LEFT_BUFFER = 10;
        private const int ICON_TOP_BUFFER = 8;
        private const int ENDCAP_WIDTH = 14;
        private const int ENDCAP_HEIGHT = 32;
        private const int TEXT_TOP_BUFFER = 6;

        private string folderName = "---";
        private Bitmap leftEndCap;
        private Bitmap rightEndCap;
        private Bitmap middle;
        private Bitmap folderIcon;
        private Font font = new System.Drawing.Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
        private ToolTip toolTip;

        public TangoDirectoryHeader()
        {
            // With these styles the Paint handler does all the drawing, double-buffered to avoid
            // flicker, and ResizeRedraw repaints on every resize so the centering and the right
            // end cap follow the new width.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.DoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw, true);
            this.Paint += new PaintEventHandler(TangoDirectoryHeader_Paint);
            // The images are loaded as resources found by name relative to this control's type.
            this.folderIcon = new System.Drawing.Bitmap(this.GetType(), "Folder16.png");
            this.leftEndCap = new Bitmap(this.GetType(), "DirectoryHeaderLeft.png");
            this.rightEndCap = new Bitmap(this.GetType(), "DirectoryHeaderRight.png");
            this.middle = new Bitmap(this.GetType(), "DirectoryHeader.png");
            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 1000;
            toolTip.ReshowDelay = 500;
            // Force the ToolTip text to be displayed whether or not the form is active.
            toolTip.ShowAlways = true;
        }

        void TangoDirectoryHeader_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            DrawBackground(g);
            Brush brush = new SolidBrush(Color.Black);

            Rectangle rect = new Rectangle(0, ICON_TOP_BUFFER, 16, 16);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            SizeF textSize = g.MeasureString(folderName, font);
            // The needed width counts the measured text, the icon bitmap's width and the 2-pixel
            // gap.
            int textWidth = Convert.ToInt32(textSize.Width) + folderIcon.Width + ICON_RIGHT_BUFFER;
            if (textWidth < this.Width)
            {
                // For example, width 200 and needed width 120 give centerX 40. Width 130 gives 5,
                // which is raised to the 10-pixel minimum.
                int centerX = (this.Width - textWidth)/2;
                if (centerX < ICON_LEFT_BUFFER)
                {
                    centerX = ICON_LEFT_BUFFER;
                }
                rect.X = centerX;
                Point point = new Point(rect.X + rect.Width + ICON_RIGHT_BUFFER, TEXT_TOP_BUFFER);
                g.DrawImage(folderIcon, rect);
                g.DrawString(folderName, font, brush, point);
                // The name fits, so no tooltip is needed and any earlier one is cleared.
                toolTip.RemoveAll();
            }
            else
            {
                // When the name is too wide, it is drawn from the left and cut off at the
                // control's edge; the tooltip shows the whole name.
                rect.X = ICON_LEFT_BUFFER;
                Point point = new Point(rect.X + rect.Width + ICON_RIGHT_BUFFER, TEXT_TOP_BUFFER);
                g.DrawImage(folderIcon, rect);
                g.DrawString(folderName, font, brush, point);
                toolTip.SetToolTip(this, folderName);
            }
            brush.Dispose();
        }

        private void DrawBackground(Graphics g)
        {
            Rectangle leftRect = new Rectangle(0, 0, ENDCAP_WIDTH, ENDCAP_HEIGHT);
            int rightX = this.Width - ENDCAP_WIDTH;
            Rectangle rightRect = new Rectangle(rightX, 0, ENDCAP_WIDTH, ENDCAP_HEIGHT);
            g.DrawImage(leftEndCap, leftRect);
            g.DrawImage(rightEndCap, rightRect);
            int middleX = ENDCAP_WIDTH;
            // The middle fills the space between the caps: a width of 200 gives 172 pixels
            // starting at x=14.
            int middleWidth = this.Width - (2*ENDCAP_WIDTH);
            // The texture brush tiles the middle image across that strip.
            TextureBrush brush = new TextureBrush(middle);
            g.FillRectangle(brush, middleX, 0, middleWidth, ENDCAP_HEIGHT);
            brush.Dispose();
        }

        public string FolderName
        {
            get
            {
                return folderName;
            }
            set
            {
                folderName = value;
                // Refresh repaints immediately, which also updates the tooltip right away.
                this.Refresh();
            }
        }
    }
}
