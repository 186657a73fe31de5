/*
 * A header bar control that draws left and right end-cap images with a tiled middle strip, then a
 * folder icon followed by the folder name in bold Arial. The constructor loads the four bitmaps
 * and sets up a tooltip. Each paint redraws the background before placing the icon and text. When
 * they fit, they are centred and the tooltip is removed. When they don't, they start at the left
 * margin and the full name becomes the tooltip. Setting FolderName repaints at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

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

        private Bitmap leftEndCap;
        private Bitmap rightEndCap;
        private Bitmap middle;

        private Font font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Point, 0);

        private Bitmap folderIcon;

        private string folderName = "---";

        private ToolTip toolTip;

        public TangoDirectoryHeader()
        {
            // ResizeRedraw is needed because the centring and the right end cap both depend on
            // Width. DoubleBuffer together with AllPaintingInWmPaint draws each frame offscreen.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.Paint += new PaintEventHandler(TangoDirectoryHeader_Paint);

            // Bitmap(Type, string) loads these images as manifest resources from the control
            // type's assembly and namespace.
            folderIcon = new Bitmap(this.GetType(), "Folder16.png");
            leftEndCap = new Bitmap(this.GetType(), "DirectoryHeaderLeft.png");
            rightEndCap = new Bitmap(this.GetType(), "DirectoryHeaderRight.png");
            middle = new Bitmap(this.GetType(), "DirectoryHeader.png");

            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 1000;
            toolTip.ReshowDelay = 500;
            toolTip.ShowAlways = true;
        }

        private void TangoDirectoryHeader_Paint(object sender, PaintEventArgs e)
            {
            Graphics g = e.Graphics;

            DrawBackground(g);

            Brush foreground = new SolidBrush(Color.Black);

            Rectangle imageBounds = new Rectangle(0, ICON_TOP_BUFFER, 16, 16);
            Point textLocation;

            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            SizeF textSize = g.MeasureString(folderName, font);

            int iconAndTextWidth = Convert.ToInt32(textSize.Width) + folderIcon.Width + ICON_RIGHT_BUFFER;

            if (iconAndTextWidth < this.Width) // has room for an icon and text
            {
                int iconx = (this.Width - iconAndTextWidth) / 2;
                // With a Width of 110 and a block of 98, iconx would be 6, so it is raised to 10
                // to keep a left margin.
                if (iconx < ICON_LEFT_BUFFER)
                    iconx = ICON_LEFT_BUFFER;

                imageBounds.X = iconx;
                textLocation = new Point(imageBounds.X + imageBounds.Width + ICON_RIGHT_BUFFER, TEXT_TOP_BUFFER);

                g.DrawImage(folderIcon, imageBounds);

                g.DrawString(folderName, font, foreground, textLocation);
                toolTip.RemoveAll();
            }
            else
            {
                // In this branch the name can run past the right edge and get clipped, so the
                // tooltip shows it in full.
                int iconx = ICON_LEFT_BUFFER;
                      
                imageBounds.X = iconx;
                textLocation = new Point(imageBounds.X + imageBounds.Width + ICON_RIGHT_BUFFER, TEXT_TOP_BUFFER);

                g.DrawImage(folderIcon, imageBounds);

                g.DrawString(folderName, font, foreground, textLocation);
                toolTip.SetToolTip(this, folderName);
            }
            foreground.Dispose();
        }

        private void DrawBackground(Graphics g)
        {
            Rectangle leftRect = new Rectangle(0, 0, ENDCAP_WIDTH, ENDCAP_HEIGHT);

            int rightX = this.Width - ENDCAP_WIDTH;

            Rectangle rightRect = new Rectangle(rightX, 0, ENDCAP_WIDTH, ENDCAP_HEIGHT);

            g.DrawImage(leftEndCap, leftRect);
            g.DrawImage(rightEndCap, rightRect);

            int middleX = ENDCAP_WIDTH;
            // The middle strip covers only the span between the two 14-pixel caps.
            int middleWidth = this.Width - (ENDCAP_WIDTH * 2);

            TextureBrush brush = new TextureBrush(middle);

            g.FillRectangle(brush, middleX, 0, middleWidth, ENDCAP_HEIGHT);
            brush.Dispose();
        }

        public string FolderName
        {
            get { return folderName; }
            // Refresh repaints right away, so the layout and the tooltip update to match the new
            // name.
            set { folderName = value; this.Refresh(); }
        }
    }
}
