using System;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Names the build and, once registered, its serial number.
	/// </summary>
	public class TangoAboutBox : TangoGenericDialog
	{
		public TangoAboutBox() : base(null, false)
		{
			TitleText = "About Tango DropBox";
			string text = TangoDropBoxProjectInfo.BuildNumber;
			if(Registrar.SerialNumber != null && Registrar.SerialNumber.Length > 0 && Registrar.SerialNumber != "nonreg")
				text += Environment.NewLine + "Serial Number: " + Registrar.SerialNumber;
			LabelText = text;
		}
	}
}
