using System;
using System.Windows.Forms; 
using ESELLERATECONTROL365Lib; 
using Microsoft.Win32;

namespace Selnodor.TangoDropBox
{
    /// <summary>
    /// Wraps the eSellerate engine for purchase, serial entry, update and activation. The serial is
    /// kept as the "SerialNumber" value under HKEY_LOCAL_MACHINE at regPath.
    /// </summary>
    public class TangoEsellerateModule
	{
        #region Private Members
        private ESELLERATECONTROL365Lib.eSeller esellerate;
		string serialNumber;

		private Form form; //field to hold parent form
		private string Publisher_ID = "YOUR_PUBLISHER_ID"; // Replace with your Publisher ID provided by eSellerate
		private string Integrated_eSeller_RefNum = "YOUR_ESELLER_REFNUM";// Replace with your Integrated eSeller RefNum  provided by eSellerate
		private string Preview_Certificate = "YOUR_PREVIEW_CERTIFICATE";	//This is for the Purchase Preview mode
		private string Error_URL = "http://shop.example/purchase.html"; // Replace with your URL/html page for web client purchase errors
		private string Activation_Set_ID = "YOUR_ACTIVATION_SET_ID"; // Replace with your Activation_Set_ID from Configuration Definition section in Product Administration
		private string Publisher_Key = "YOUR_PUBLISHER_KEY";
		

		private string regPath = "SOFTWARE\\Selnodor\\Tango DropBox Pro";
		private Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;        
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor to setup the esellerate constants
        /// </summary>
        /// <param name="f">parent form</param>
		public TangoEsellerateModule(Form f)
		{
			this.form = f;
            // IS_AGILE selects the second product. That product has its own registry path, eSeller
            // reference and activation set, and Activated checks for a different serial prefix.
            if (!TangoConstants.IS_AGILE)
            {
                Publisher_ID = "YOUR_PUBLISHER_ID"; // Replace with your Publisher ID provided by eSellerate
                Integrated_eSeller_RefNum = "YOUR_ESELLER_REFNUM";// Replace with your Integrated eSeller RefNum  provided by eSellerate
                Preview_Certificate = null;
                Error_URL = "http://support-site.example/contact.html"; // Replace with your URL/html page for web client purchase errors
                Activation_Set_ID = "YOUR_ACTIVATION_SET_ID"; // Replace with your Activation_Set_ID from Configuration Definition section in Product Administration
                Publisher_Key = "YOUR_PUBLISHER_KEY" ;
            }
            else  // agile
            {
                regPath = "SOFTWARE\\Selnodor\\Agile Paper DropBox";
                Publisher_ID = "YOUR_PUBLISHER_ID"; // Replace with your Publisher ID provided by eSellerate
                Integrated_eSeller_RefNum = "YOUR_AGILE_ESELLER_REFNUM";// Replace with your Integrated eSeller RefNum  provided by eSellerate
                Preview_Certificate = null;
                Error_URL = "http://support-site.example/contact.html"; // Replace with your URL/html page for web client purchase errors
                Activation_Set_ID = "YOUR_AGILE_ACTIVATION_SET_ID"; // Replace with your Activation_Set_ID from Configuration Definition section in Product Administration
                Publisher_Key = "YOUR_PUBLISHER_KEY";
            }
		}
        #endregion

        #region Public Methods
        /// <summary>
		/// Allow the user to enter their credit card and email information and send
		/// to eSellerate for payment.  Language used is plain Web HTML
		/// </summary>
		public bool Purchase()
		{
			
			RegistryKey reg = null;
			try 
			{
				// Opening an HKEY_LOCAL_MACHINE key for writing throws without administrative
				// rights, which is why any failure here is reported as needing an administrator. A
				// missing key gives null and is only created once a purchase succeeds.
				reg = localMachine.OpenSubKey(regPath, true);
			}
			catch (Exception) 
			{
				TangoGenericErrorDialog err = new TangoGenericErrorDialog(form);
				err.LabelText = "You must be logged in as an administrator to puchase Tango DropBox.";
				err.ShowDialog();
				return false;
			}

			esellerate = new eSellerClass(); // create eseller object
			
			int nresult = esellerate.Purchase(Publisher_ID, Integrated_eSeller_RefNum, Preview_Certificate,
				Error_URL, "", "", 0, "", "", "", Activation_Set_ID, "");


			int serialNumberCount = 0;
			string errMessage = "";
			
			switch(nresult)
			{
					// Checkout was successful and the serial number is available through the actiont seller object
				case 0:
					// every time the user will create a new serial number
					serialNumberCount = esellerate.GetSerialNumberCount();
					// The count is passed as the index, which relies on the engine numbering
					// serials from 1.
					serialNumber = esellerate.GetSerialNumber(serialNumberCount);
					if (reg == null) 
					{
						reg = localMachine.CreateSubKey(regPath);
					}
					reg.SetValue("SerialNumber", serialNumber);
					errMessage = "";
					break;									

				case -2:
					errMessage = ("The eSellerate Purchase engine was not found. Please contact support@shop.example for further information.");
					break;

				// A user cancel (-3) and -1 show no message and make the method return false.
				case -3: 
					break;						// The Purchase was cancelled by the user					
				case -25000:
					// Error Processesing transaction 
					errMessage = ("Product purchase for Tango DropBox failed. Please contact support@shop.example for further information." + Environment.NewLine + "(Error = -25000)");
					break;

				// -25001 has no message of its own and shares the default text, which shows the
				// actual code.
				case -25001:						// The customerís credit card was declined. Ask the customer to call their credit card company or use another credit card.
				default:
					errMessage = ("Product purchase for Tango DropBox failed. Please contact support@shop.example for further information." + Environment.NewLine + "(Error = " + nresult + ")");
					break;

				case -25002:
					// Error Processesing transaction 
					errMessage = ("Product purchase for Tango DropBox failed. Please contact support@shop.example for further information." + Environment.NewLine + "(Error = -25002)");
					break;

				case -25009:
					// Unexpected Error
					errMessage = ("Product purchase for Tango DropBox failed. Please contact support@shop.example for further information." + Environment.NewLine + "(Error = -25009)");
					break;

				case -1:
					break;
			
			}
			
			//display errors
			if (errMessage != "")
			{
				TangoGenericErrorDialog err = new TangoGenericErrorDialog(null);
				err.TitleText = "Purchasing Error!";
				err.LabelText = errMessage;
				err.ShowDialog();
			}
			
			esellerate = null;
			// Only 0 counts as success. The serial is stored here but not validated or activated,
			// so Activated has to be called afterwards.
			if (nresult == 0)
				return true;
			return false;

		}

		/// <summary>
		/// Allow the user to enter in their sersial number without purchasing
		/// </summary>
		/// <param name="serial">the serial number passed in by the user</param> 
		public bool ManualSerialNumber(string serial)
		{
			RegistryKey reg = null;
			try 
			{
				reg = localMachine.OpenSubKey(regPath, true);
				if (reg == null) 
				{
					reg = localMachine.CreateSubKey(regPath);
				}
				reg.SetValue("SerialNumber", serial);
			}
			catch (Exception ehh) 
			{
				MessageBox.Show(ehh.Message);
				TangoGenericErrorDialog err = new TangoGenericErrorDialog(form);
				err.LabelText = "You must be logged in as an administrator to activate Tango DropBox.";
				err.ShowDialog();
				return false;
			}
			// The serial is written before it is checked. Activated reads it back from the
			// registry, not from the argument, so a rejected serial stays stored.
			return Activated();
		}

		/// <summary>
		/// Allow the user to update there software by following an http link
		/// </summary>
		public bool Update()
		{
			esellerate = new eSellerClass(); // create eseller object
			//Perform the Update Check
			int iResult =esellerate.CheckForUpdate(Publisher_ID, Integrated_eSeller_RefNum, Preview_Certificate,
				Error_URL, "", "", 0, "", "", "", "", "" );

			switch(iResult)
			{
				case -2:
					MessageBox.Show("The eSellerate Purchase engine was not found!!");
					break;

				case 0:
					int fileLocationCount = esellerate.GetFileLocationCount();
					// As in Purchase, the count doubles as a 1-based index to the last file
					// location.
					string fileLocation = esellerate.GetFileLocation(Convert.ToInt32(fileLocationCount));
					//Close AP Form so that we don't run into the issue that the file is locked by the process and it cannot be replaced
					
					form.Close();
					//Launch Software Update 
					esellerate.LaunchUpdate(Convert.ToString(fileLocation), Application.ExecutablePath); 									
					
					esellerate = null;
					break;

					//Stay in demo if you do not get an update
				case -3:
					break;
			}
			esellerate = null; 	
			// True only when an update was found and handed to LaunchUpdate, after the form was
			// closed.
			return (iResult == 0);
		}

		/// <summary>
		/// Check the registry to see if there is a serial number inside.
		/// If not the user needs to purchase.
		/// </summary>
		/// <returns>True if activated, false otherwise</returns>
		public bool Activated()
		{
			esellerate = new eSellerClass(); // create eseller object

			int res;
			string name;
			int i;

			RegistryKey reg = localMachine.OpenSubKey(regPath);
			
			// "nonreg" marks a missing key or value. A stored serial that is literally "nonreg" is
			// also treated as unregistered.
			if (reg != null) serialNumber = reg.GetValue("SerialNumber", "nonreg").ToString();
			else serialNumber = "nonreg";

			if (serialNumber == "nonreg")
			{
				res = 0;
				esellerate = null;
				return false;
			}
			// Only a positive result counts as a valid serial. Zero or negative returns false
			// without any error dialog.
			res = esellerate.ValidateSerialNumber(serialNumber, "", "", Publisher_Key); 
			if (!TangoConstants.IS_AGILE)
                name = "DROPBOX";
            else
                name = "AGILEPS";
			if (res>0)
			{
				if (serialNumber.StartsWith(name) )
				{
					res = 1;
				}
			}
			else
			{
				res = 0;
				esellerate = null;
				return false;
			}
			
			if (res > 0) //we are activated
			{
				// ActivateSerialNumber is called only when ValidateActivation returns nonzero. Its
				// result then replaces i.
				i = esellerate.ValidateActivation(Publisher_ID, Activation_Set_ID, serialNumber);
				if (i != 0)
				{
					//need to activate
					i = esellerate.ActivateSerialNumber(Publisher_ID, Activation_Set_ID, serialNumber, 0);
				}
				
				string errMessage = "";
				// Every nonzero i is copied into res, so the method returns true only when
				// validation or activation returned exactly 0.
				switch(i)
				{
					case -25000:			// Error Processesing transaction 
						errMessage = ("Product activation for Tango DropBox failed. Please contact support@shop.example for further information." + Environment.NewLine + "(Error = -25000)");
						res = -25000;
						break;

					case -25001:			// The customerís credit card was declined. Ask the customer to call their credit card company or use another credit card.
						errMessage = ("Product activation for Tango DropBox failed. Our server may not have finished processing your order yet. Please recheck your serial number and try again in a few minutes." + Environment.NewLine + "(Error = -25001)");
						res = -25001;
						break;
				
					case -25002:		// Error Processesing transaction 
						errMessage = ("Product activation for Tango DropBox failed. Please contact support@shop.example for further information." + Environment.NewLine + "(Error = -25002)");
						res = -25002;
						break;

					case -25003:		// The customerís credit card was declined. Ask the customer to call their credit card company or use another credit card.
						errMessage = ("Product activation for Tango DropBox failed. Please contact support@shop.example for further information." + Environment.NewLine + "(Error = -25003)");
						res = -25003;
						break;
				
					case -25004:	// Error Processesing transaction 
						errMessage = ("Product activation for Tango DropBox failed. Please contact support@shop.example for further information." + Environment.NewLine + "(Error = -25004)");
						res = -25004;
						break;

					case -25005:		// The customer's credit card was declined. Ask the customer to call their credit card company or use another credit card.
						errMessage = ("Product activation for Tango DropBox failed. Tango DropBox has already been registered on another computer. Please contact support@shop.example for further information." + Environment.NewLine + "(Error = -25005)");
						res = -25005;
						break;
				
					case -25009:	// Error Processesing transaction 
						errMessage = ("Product activation for Tango DropBox failed. Tango DropBox has already been registered on another computer. Please contact support@shop.example for further information." + Environment.NewLine + "(Error = -25009)");
						res = -25009;
						break;
				
					case -1:
						errMessage = ("Product activation for Tango DropBox failed because there is no internet connection.  Please connect to the internet and try again." + Environment.NewLine + "(Error = -1)");
						res = -1;
						break;
				
					case 0:
						errMessage = "";
						res = 0;
						break;
				
					default:
						errMessage = ("Product activation for Tango DropBox failed. Please contact support@shop.example for further information." + Environment.NewLine + "(Error = " + i + ")");
						res = i;
						break;
				}
				if (errMessage != "")
				{
					TangoGenericErrorDialog err = new TangoGenericErrorDialog(null);
					err.TitleText = "Activation Error!";
					err.LabelText = errMessage;
					err.ShowDialog();
				}
			}			
			esellerate = null;
			if (res == 0) 
			{
				return true;
			}
			return false;

		}
        #endregion 

        #region Public properties
        /// <summary>
        /// Obtain the serial number stored in the registry (for evaluators compliance only, should not be needed)
        /// </summary>
		public string SerialNumber
		{
			// Holds whatever the last Purchase or Activated call set. It is null before either has
			// run and "nonreg" after Activated finds nothing stored. ManualSerialNumber does not
			// update it.
			get {return serialNumber;} 
			set {this.serialNumber = value;}
		} 
        #endregion
    }
}
