using System;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Offers the upgrade when a Pro feature is asked for; OK goes on to the purchase.
	/// </summary>
	public class PurchaseProDialog : TangoGenericDialog
	{
		public PurchaseProDialog() : base(null, true)
		{
			TitleText = "Upgrade to Tango DropBox Pro";
			LabelText = "This feature is part of Tango DropBox Pro.  Click OK to upgrade now.";
		}
	}
}
