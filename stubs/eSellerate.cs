// Stand-in for the eSellerate purchase and licence engine (COM library ESELLERATECONTROL365Lib),
// which can't be had here. It sells nothing and licenses nothing: a purchase answers that the user
// cancelled unless a test sets PurchaseResult itself, every serial number is refused, and no
// update is ever found.
namespace ESELLERATECONTROL365Lib
{
	public interface eSeller
	{
		int Purchase(string publisherId, string eSellerRefNum, string previewCertificate, string errorUrl, string a, string b, int c, string d, string e, string f, string activationSetId, string g);
		int GetSerialNumberCount();
		string GetSerialNumber(int index);
		int CheckForUpdate(string publisherId, string eSellerRefNum, string previewCertificate, string errorUrl, string a, string b, int c, string d, string e, string f, string g, string h);
		int GetFileLocationCount();
		string GetFileLocation(int index);
		void LaunchUpdate(string fileLocation, string executablePath);
		int ValidateSerialNumber(string serialNumber, string a, string b, string publisherKey);
		int ValidateActivation(string publisherId, string activationSetId, string serialNumber);
		int ActivateSerialNumber(string publisherId, string activationSetId, string serialNumber, int a);
	}

	public class eSellerClass : eSeller
	{
		/// <summary>The answer of Purchase: -3, the user cancelled. Only a test sets another.</summary>
		public static int PurchaseResult = -3;

		public int Purchase(string publisherId, string eSellerRefNum, string previewCertificate, string errorUrl, string a, string b, int c, string d, string e, string f, string activationSetId, string g)
		{
			return PurchaseResult;
		}

		public int GetSerialNumberCount()
		{
			return 0;
		}

		public string GetSerialNumber(int index)
		{
			return "";
		}

		/// <summary>-3: no update.</summary>
		public int CheckForUpdate(string publisherId, string eSellerRefNum, string previewCertificate, string errorUrl, string a, string b, int c, string d, string e, string f, string g, string h)
		{
			return -3;
		}

		public int GetFileLocationCount()
		{
			return 0;
		}

		public string GetFileLocation(int index)
		{
			return "";
		}

		public void LaunchUpdate(string fileLocation, string executablePath)
		{
		}

		/// <summary>0: not a valid serial number, whatever is given.</summary>
		public int ValidateSerialNumber(string serialNumber, string a, string b, string publisherKey)
		{
			return 0;
		}

		/// <summary>-1: the activation server can't be reached.</summary>
		public int ValidateActivation(string publisherId, string activationSetId, string serialNumber)
		{
			return -1;
		}

		public int ActivateSerialNumber(string publisherId, string activationSetId, string serialNumber, int a)
		{
			return -1;
		}
	}
}
