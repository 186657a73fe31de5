using System;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Error dialog for a server setting that was typed wrong.
	/// </summary>
	public class TangoServerErrorDialog : TangoGenericErrorDialog
	{
		public TangoServerErrorDialog() : base(null)
		{
			TitleText = "Server Error!";
		}
	}
}
