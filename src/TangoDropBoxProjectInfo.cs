/*
 * Picks the product name and build string for the running edition.
 */
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	public class TangoDropBoxProjectInfo
	{
        public static string BuildNumber
        {

            get
            {

                // The IS_AGILE check runs first, so it wins over IsPro when both are true.
                if (TangoConstants.IS_AGILE)
                {
                    return "Agile Paper DropBox 3.0.0";
                }
                else if (Registrar.IsPro)
                {
                    return "Tango DropBox Pro 3.1.5";
                }
                else
                {
                    return "Tango DropBox 3.1.5";
                }


            }
        }

	
	}
}
