/*
 * Shared values: a splitter character, button spacing constants and a connect-mode flag.
 */
namespace Selnodor.TangoDropBox
{
	public class TangoConstants
	{
		public TangoConstants()
		{
		}
		public static char SPLITTER = '|';

		public const int BUTTON_BUFFER = 8;
		public const int BUTTON_BETWEEN = 8;
		
		public static bool IS_AGILE = false;
	}

}
