/*
 * Holds account objects for XML serialization; the serializer reads and writes them through the
 * typed array, while code works on the live list.
 */
using System.Collections;
using System.Xml.Serialization;

namespace Selnodor.TangoDropBox
{
	[System.Xml.Serialization.XmlRoot("TangoDropBoxAccounts")]
	public class TangoDropBoxAccounts
	{
		private ArrayList accounts;
	
		public TangoDropBoxAccounts()
		{

			accounts = new ArrayList();

		}

		[XmlArray("Accounts")]
		public TangoDropBoxAccount[] AccountArray
		{
			get
			{
				// Builds a new array on each call, so changes to that array do not reach the
				// stored list.
				return (TangoDropBoxAccount[])accounts.ToArray(typeof(TangoDropBoxAccount));
			}
			set
			{
				accounts=new ArrayList(value);
			}

		}

		[XmlIgnore]
		public ArrayList Accounts
		{
			get
			{
				return accounts;
			}
		}

		public TangoDropBoxAccount AddAccount(TangoDropBoxAccount acct)
		{
			int index = accounts.Add(acct);
			// Returns the same object that was passed in.
			return (TangoDropBoxAccount)accounts[index];
		}


	}
}
