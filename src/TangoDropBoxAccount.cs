using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Drawing;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Each setting has two properties. The [XmlIgnore] one encodes and decodes the value. The
	/// short-named [XmlElement] one reads and writes the stored field unchanged, so the XML file
	/// holds the encoded form and loading never re-encodes it.
	/// </summary>
	[XmlRoot("DropBoxAccount")]
	public class TangoDropBoxAccount
	{
		private string nickname = "";					//Nickname for Connect to Window
		private string address = "";
		private string username = "";
		private string password = "";
		private string port = "";
		private int _timeout = 30000;
		private string folder = "";
		private string transferType = "Auto";	//("Ascii","Binary","Auto")
		private string color = "";
		private bool savePassword = true;
		private string resume = "";
		private bool passive = true;
		private Point location = new Point(0,0);
		/// <summary>
		/// Selects which encoding the encoded properties use. Stored fields are not re-encoded when
		/// this changes, so Locked and AccountType must be set before values go through Address,
		/// Username, Password, Port or Folder.
		/// </summary>
		private bool locked = false;
		private string accountType = "";
		private string security = "";
		private string protocol = "";
		private string cipher = "";

		private bool secure = false;
		public event AccountNameChangedHandler AccountNameChanged;		//Event to notify any changes to the account name
		public event SecureChangedHandler SecureChanged;		//Event to notify any changes to the secure setting
		
		
		public TangoDropBoxAccount()
		{
			// This is only the default. Deserialization overwrites it through AccountType.
			if( TangoConstants.IS_AGILE )
				accountType = "Agile";
			else
				accountType = "Tango";
		}						

		 /* Property = this.Nickname
		  * Description: Any Changes to this property triggers a change in the treeview
		  * Ingoing: the nickname/Account name
		  * Outgoing: the nickname of the account
		  */ 
		[XmlIgnore]
		public string Nickname
		{
			get{ return nickname;}
			set
			{
				nickname = value;
				// Only this setter raises AccountNameChanged. Nick sets the same field silently,
				// so loading from XML fires no event.
				OnAccountNameChanged(new AccountNameChangedEventArgs(value));
			}
		}
		[XmlElement("Nickname")]
		public string Nick
		{
			get { return nickname; }
			set { nickname = value; }
		}
		/* Property = this.Address
		  * Description: the connection address where to connect to
		  * Ingoing: the address
		  * Outgoing: the address
		  */ 
		[XmlIgnore]
		public string Address
		{
			// When unlocked, Address, Port and Folder are stored as plain text. Username and
			// Password are always encoded.
			get{	if( locked )
					{
						// Any account type other than "Agile", including an empty string, uses the
						// Tango scheme.
						if( accountType == "Agile" )
							return TangoEncrypt.AgileLockedDecrypt(address);
						else
							return TangoEncrypt.TangoLockedDecrypt(address);
					}
					else
						return address;
				}

			set	{	if(locked)
					{
						if( accountType == "Agile" )
							address = TangoEncrypt.AgileLockedEncrypt(value);
						else
							address = TangoEncrypt.TangoLockedEncrypt(value);
					}
					else
						address = value;
				}
		}
		[XmlElement("Address")]
		public string A
		{
			get { return address; }
			set { address = value; }
		}
		/* Property = this.Username
		  * Description: the username for da connection
		  * Ingoing: the username  as string
		  * Outgoing: the username  as string
		  */ 
		[XmlIgnore]
		public string Username
		{
			// Unlocked values still pass through Encrypt and Decrypt, so the stored field never
			// holds plain text.
			get {	if(locked)
					{
						if( accountType == "Agile" )
							return TangoEncrypt.AgileLockedDecrypt(username);
						else
							return TangoEncrypt.TangoLockedDecrypt(username);
					}
					else
						return TangoEncrypt.Decrypt(username); 
				}

			set	{	if(locked)
					{
						if( accountType == "Agile" )
							username = TangoEncrypt.AgileLockedEncrypt(value);
						else
							username = TangoEncrypt.TangoLockedEncrypt(value);
					}
					else
						username = TangoEncrypt.Encrypt(value);
				}
		}
		[XmlElement("Username")]
		public string User
		{
			get { return username; }
			set { username = value; }
		}
		/* Property = this.Password
		  * Description: the password for da connection
		  * Ingoing: the password  as plain string
		  * Outgoing: the decrypted password
		  */ 
		[XmlIgnore]
		public string Password
		{
			get {	if(locked)
					{
						if( accountType == "Agile" )
							return TangoEncrypt.AgileLockedDecrypt(password);
						else
							return TangoEncrypt.TangoLockedDecrypt(password);
					}
					else
						return TangoEncrypt.Decrypt(password); 
				}

			set	{	if(locked)
					{
						if( accountType == "Agile" )
							password = TangoEncrypt.AgileLockedEncrypt(value);
						else
							password = TangoEncrypt.TangoLockedEncrypt(value);
					}
					else
						password = TangoEncrypt.Encrypt(value);
				}
		}
		[XmlElement("Password")]
		public string Pass
		{
			get { return password; }
			set { password = value; }
		}
		/* Property = this.Port
		  * Description: the connection port
		  * Ingoing: the port  as string
		  * Outgoing: the port  as string
		  */ 
		[XmlIgnore]
		public string Port
		{
			get {	if(locked)
					{
						if( accountType == "Agile" )
							return TangoEncrypt.AgileLockedDecrypt(port);
						else
							return TangoEncrypt.TangoLockedDecrypt(port);
					}
					else
						return port; 
				}
			set	{	if(locked)
					{
						if( accountType == "Agile" )
							port = TangoEncrypt.AgileLockedEncrypt(value);
						else
							port = TangoEncrypt.TangoLockedEncrypt(value);
					}
					else
						port = value;
				}
		}
		[XmlElement("Port")]
		public string P
		{
			get { return port; }
			set { port = value; }
		}

		/* Property = this.Timeout
		  * Description: the connection timeout
		  * Ingoing: the timeout  as int
		  * Outgoing: the timeout  as int
		  */ 
		[XmlElement]
		public int Timeout
		{
			get { return _timeout; }
			set { _timeout = value; }
		}
		/* Property = this.Folder
		  * Description: the folder where the client is connected by default
		  * Ingoing: the folder as string
		  * Outgoing: the folder as string
		  */ 
		[XmlIgnore]
		public string Folder
		{
			get {	if(locked)
					{
						if( accountType == "Agile" )
							return TangoEncrypt.AgileLockedDecrypt(folder);
						else
							return TangoEncrypt.TangoLockedDecrypt(folder);
					}
					else
						return folder; 
				}
			set	{	if(locked)
					{
						if( accountType == "Agile" )
							folder = TangoEncrypt.AgileLockedEncrypt(value);
						else
							folder = TangoEncrypt.TangoLockedEncrypt(value);
					}
					else
						folder = value;
				}
		}
		[XmlElement("Folder")]
		public string F
		{
			get { return folder; }
			set { folder = value; }
		}
		/* Property = this.SavePassword
		  * Description: to geta indicator wether the user wants the password to be stored.
		  * Ingoing: a boolean value
		  * Outgoing: a boolean value
		  */ 
		[XmlElement]
		public bool SavePassword
		{
			get { return savePassword; }
			set { savePassword = value; }
		}
		/* Property = this.TransferType
		  * Description: get/sets the indicator for the transfertype
		  * Ingoing: "Ascii","Binary","Auto"
		  * Outgoing: "Ascii","Binary";"Auto"
		  */ 
		[XmlElement]
		public string TransferType
		{
			get{return transferType;}
			set{transferType=value;}
		}
		/* Property = this.Passive
		  * Description: Indicator for passive/active mode
		  * Ingoing: boolean value
		  * Outgoing: boolean value (true for passive mode, false for active mode)
		  */ 
		[XmlElement]
		public bool Passive
		{
			get{return passive;}
			set{passive=value;}
		}
		/* Property = this.Color
		  * Description: the color of the specific account
		  * Ingoing: the account color as HEX value
		  * Outgoing: the account color as HEX value
		  */ 
		[XmlElement]
		public string Color
		{
			get{ return color;}
			set	{	
					color = value;				
				}
		}
		/* Property = this.Location
		  * Description: the position of the specific account
		  * Ingoing: the position  as Point
		  * Outgoing: the position  as Point
		  */ 
		[XmlElement]
		public Point Location
		{
			get{ return location; }
			set	{ location = value; }
		}
		/* Property = this.Resume
		  * Description: Defines the resume for re-upload transfermode
		  * Ingoing: Resume-bool as string
		  * Outgoing: Resume-bool as string
		  */ 
		[XmlElement]
		public string Resume
		{
			get{ return resume;}
			set	{ resume = value; }
		}

		[XmlElement]
		public bool Locked
		{
			get	{ return locked; }
			set { locked = value; }
		}
		[XmlElement]
		public string AccountType
		{
			get	{ return accountType; }
			set { accountType = value; }
		}
		[XmlIgnore]
		public bool SecurityXMLOutput
		{
			get { return secure; }
			// Unlike Nick, the XML element Secure routes through this setter, so deserializing an
			// account raises SecureChanged.
			set { secure = value; OnSecureChanged(new SecureChangedEventArgs(value)); }
		}
		[XmlElement]
		public bool Secure
		{
			get { return SecurityXMLOutput; }
			set { SecurityXMLOutput = value; }
		}
		[XmlElement]
		public string Security
		{
			get { return security; }
			set { security = value; }
		}
		[XmlElement]
		public string Protocol
		{
			get	{ return protocol; }
			set { protocol = value; }
		}
		[XmlElement]
		public string Cipher
		{
			get { return cipher; }
			set { cipher = value; }
		}

		/// <summary>
		/// With no subscribers, the name change is stored and nothing else happens.
		/// </summary>
		protected virtual void OnAccountNameChanged(AccountNameChangedEventArgs e) 
		{
			if (AccountNameChanged != null) 
			{
				AccountNameChanged(this, e);
			}
		}
		protected virtual void OnSecureChanged(SecureChangedEventArgs e) 
		{
			if (SecureChanged != null) 
			{
				SecureChanged(this, e);
			}
		}

	}
}
