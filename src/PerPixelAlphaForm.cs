using System.Windows.Forms;
using System;
using System.Drawing;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Summary description for PerPixelAlphaForm.
	/// </summary>
	public class PerPixelAlphaForm : Form
	{
		/// <summary>
		/// Creates a new PerPixelAlphaForm.
		/// </summary>
		public PerPixelAlphaForm()
		{
			// Borderless, so the per-pixel alpha of the bitmap alone decides what is visible.
			FormBorderStyle= FormBorderStyle.None;	// No borders
			ShowInTaskbar = false;
			TopMost = true;
			StartPosition = FormStartPosition.CenterScreen;
		}
		/// <summary>
		/// Sets the style of our window to layered.
		/// </summary>

		protected override CreateParams CreateParams
		{
			// WS_EX_LAYERED has to be present when the window handle is created, because
			// UpdateLayeredWindow only works on layered windows.
			get
			{
				const int WS_EX_LAYERED	= 0x00080000;

				// Olny need to do this when the style is first being set
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= WS_EX_LAYERED;
				return cp;
			}
		}
		
		
		private Bitmap picture;
		private byte opacity;
		public void Redraw()
		{
			SetBitmap(picture,opacity);
		}
		public void SetBitmap (Bitmap bitmap)
		{
			this.SetBitmap(bitmap, 255);
		}

		public void SetBitmap (Bitmap bitmap, byte o)
		{
			this.picture = bitmap;
			this.opacity = o;
			// ULW_ALPHA with AC_SRC_ALPHA reads the alpha channel of every pixel, so only 32bpp
			// ARGB is accepted.
			if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
				throw new ApplicationException("The bitmap must be 32ppp with alpha-channel.");

			IntPtr screenDc = Win32.GetDC(IntPtr.Zero);
			IntPtr memDc = Win32.CreateCompatibleDC(screenDc);
			IntPtr hBitmap = IntPtr.Zero;
			IntPtr oldBitmap = IntPtr.Zero;

			try
			{
				// The fully transparent background keeps each pixel's alpha in the GDI bitmap.
				hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));	// grab a GDI handle from this GDI+ bitmap
				oldBitmap = Win32.SelectObject(memDc, hBitmap);

				Win32.Size size = new Win32.Size(bitmap.Width, bitmap.Height);
				Win32.Point pointSource = new Win32.Point(0, 0);
				Win32.Point topPos = new Win32.Point(Left, Top);
				Win32.BLENDFUNCTION blend = new Win32.BLENDFUNCTION();

				blend.BlendOp = Win32.AC_SRC_OVER;
				blend.BlendFlags = 0;
				// Scales every pixel's alpha: 255 leaves it unchanged, and 128 halves it, so a
				// pixel with alpha 200 shows at about 100.
				blend.SourceConstantAlpha = o;
				blend.AlphaFormat = Win32.AC_SRC_ALPHA;

				Win32.UpdateLayeredWindow(this.Handle, screenDc, ref topPos, ref size, memDc, ref pointSource, 0, ref blend, Win32.ULW_ALPHA);
			}
			finally
			{
				// The old bitmap is selected back before hBitmap is deleted, because a GDI object
				// should not be deleted while it is still selected into a DC.
				Win32.ReleaseDC(IntPtr.Zero, screenDc);
				if (hBitmap != IntPtr.Zero)
				{
					Win32.SelectObject(memDc, oldBitmap);
					Win32.DeleteObject(hBitmap);
				}
				Win32.DeleteDC(memDc);
			}
		}
	}	//	class

}	//	namespace
