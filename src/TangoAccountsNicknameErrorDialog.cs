using System;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Error dialog for an account nickname: an empty one, or with ExistsError one already in use.
	/// </summary>
	public class TangoAccountsNicknameErrorDialog : TangoGenericErrorDialog
	{
		private bool existsError;

		public TangoAccountsNicknameErrorDialog() : base(null)
		{
			TitleText = "Nickname Error!";
			LabelText = "Please enter a nickname for this account.";
		}

		public bool ExistsError
		{
			get { return existsError; }
			set
			{
				existsError = value;
				if(existsError)
					LabelText = "An account with this nickname already exists.  Please choose another nickname.";
				else
					LabelText = "Please enter a nickname for this account.";
			}
		}
	}
}
