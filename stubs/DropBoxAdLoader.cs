// Stand-in for the ad loader, an ad service that can't be had here: it loads no ads and reaches no
// network. The folder browser's ad button gets blank pictures.
using System.Drawing;

namespace Selnodor.TangoDropBox
{
	public class DropBoxAdLoader
	{
		private TangoButtonInfo browseButtonInfo = new TangoButtonInfo("BrowseAdButton", new Bitmap(1, 1), new Bitmap(1, 1), new Bitmap(1, 1), new Bitmap(1, 1));

		public TangoButtonInfo BrowseButtonInfo
		{
			get { return browseButtonInfo; }
		}
	}
}
