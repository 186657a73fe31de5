/*
 * Keeps the user's accounts in an XML file under the per-user local application data folder,
 * reading it once at construction and rewriting the whole file after each add or remove. The
 * manager holds one TangoDropBoxAccounts object and hands out its ArrayList directly, so other
 * edits made through that list reach disk only on the next Save. Each account stores its username
 * and password encrypted: Username and Password encrypt on write and decrypt on read, while User
 * and Pass carry the stored form to and from XML. Assigning Nickname raises AccountNameChanged,
 * but the serialized Nick element sets the same field without the event.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace Selnodor.TangoDropBox
{	
	public class TangoDropBoxAccountManager
	{
		private const string ACCTS_FILE_NAME_XML = @"\Accounts.xml";
		private string filePathXML;

		private TangoDropBoxAccounts accounts;

		private TangoNotifyForm mainForm;

		public TangoDropBoxAccountManager(TangoNotifyForm mf)
		{	
			mainForm = mf;
			// LocalUserAppDataPath ends in a folder named for the product version, which the
			// loader swaps to find older files; the constant starts with a backslash so plain
			// concatenation yields a file name.
			filePathXML = Application.LocalUserAppDataPath+ACCTS_FILE_NAME_XML;		
			// LoadAccountsXML catches its own failures and falls back to an empty collection, so
			// accounts is set once this returns.
			Load();
		}

		public ArrayList Accounts
		{
			get{return accounts.Accounts;}
			// The value is discarded; callers change the list through the reference the getter
			// returns.
			set{}
		}			

		/// <summary>
		/// Exact, case-sensitive comparison, stopping at the first match; an empty list gives
		/// false.
		/// </summary>
		public bool AccountNickExists(string nickname)
		{
			foreach(TangoDropBoxAccount account in Accounts)
				if (account.Nickname == nickname)					
					return true;
			
			return false;
		}

		/// <summary>
		/// Returns the first account with that nickname, or null when none matches.
		/// </summary>
		public TangoDropBoxAccount GetAccount(string name)
		{
			foreach(TangoDropBoxAccount account in accounts.Accounts)
				if (account.Nickname == name)
					return account;
			
			return null;
		}

		/// <summary>
		/// Save discards the result of the write, so on a failed write the added account stays only
		/// in memory.
		/// </summary>
		public void AddAccount(TangoDropBoxAccount acct)
		{
			accounts.AddAccount(acct);
			Save();
		}

		/// <summary>
		/// index must be in 0..Count-1; otherwise RemoveAt throws and Save is not reached.
		/// </summary>
		public void RemoveAccount(int index)
		{
			accounts.Accounts.RemoveAt(index);
			Save();
		}
		
		public void Load()
		{
			try
			{	
				accounts = (TangoDropBoxAccounts)LoadAccountsXML(filePathXML);
			}
			catch
			{
			}
		}

		public void Save()
		{	
			SaveAccountsXML(accounts, filePathXML);
		}
		
		private object LoadAccountsXML(string path)
		{			
			try
			{
				XmlSerializer deserializer = new XmlSerializer(typeof(TangoDropBoxAccounts)); 
				TextReader textReader = new StreamReader(path);
				TangoDropBoxAccounts o = (TangoDropBoxAccounts)deserializer.Deserialize(textReader);
				textReader.Close();

				return o;
			}
			catch
			{
				try
				{
					//See if this is a pre version 2 accounts file
					XmlSerializer deserializer = new XmlSerializer(typeof(TangoDropBoxAccounts)); 
					TextReader textReader = new StreamReader(path.Replace("2.0.0.0", "1.0.0.0"));
					TangoDropBoxAccounts o = (TangoDropBoxAccounts)deserializer.Deserialize(textReader);
					textReader.Close();

					return o;
				}
				catch
				{
					// A saved file that cannot be read is copied aside, as the next save writes
					// over it.
					try
					{
						if (File.Exists(path))
							File.Copy(path, path + ".unread", true);
					}
					catch
					{
					}
					return new TangoDropBoxAccounts();
				}
			}
		}
		
		/// <summary>
		/// StreamWriter truncates any existing file before writing the full collection; any
		/// exception yields false instead of reaching the caller.
		/// </summary>
		private bool SaveAccountsXML(object o, string path)
		{
			try
			{			
				XmlSerializer serializer = new XmlSerializer(typeof(TangoDropBoxAccounts)); 
				TextWriter textWriter = new StreamWriter(path);
				serializer.Serialize(textWriter, o);
				textWriter.Close();
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}
	}	

	/// <summary>
	/// ArrayList is untyped, so the serializer reads and writes the accounts through AccountArray,
	/// and Accounts is ignored.
	/// </summary>
	[XmlRoot("TangoDropBoxAccounts")]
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
			// Copies the list into a typed array for the serializer; any entry that is not a
			// TangoDropBoxAccount makes ToArray throw.
			get{return (TangoDropBoxAccount[]) accounts.ToArray(typeof(TangoDropBoxAccount));}
			// On load the serializer assigns a whole array, which replaces the list rather than
			// adding to it.
			set{accounts = new ArrayList(value);}
		}
	   
		[XmlIgnore]
		public ArrayList Accounts
		{
			get{return accounts;}
		}
							
		/// <summary>
		/// Hands back the same object that was added, read from the index Add reported.
		/// </summary>
		public TangoDropBoxAccount AddAccount(TangoDropBoxAccount acct)
		{	
			int newIndex = accounts.Add(acct);
			return (TangoDropBoxAccount) accounts[newIndex];
		}					
	}	
	
	public class AccountNameChangedEventArgs : EventArgs 
	{
		private string newName;

		public AccountNameChangedEventArgs(string name)
		{
			newName = name;
		}

		public string NewName {get{return newName;}}
	}
	
	[XmlRoot("DropBoxAccount")]
	public class TangoDropBoxAccount
	{		
		/// <summary>
		/// Raised on every Nickname assignment, even when the new value equals the old one.
		/// </summary>
		public event AccountNameChangedHandler AccountNameChanged;

		private string nickname; 
		private string address;
		private string username;
		private string password;
		private string port;
		private string folder;
		private string transferType;
		private string color;
		private string resume;
		private bool savePassword; 
		private bool passive;
		private System.Drawing.Point location;
		
		protected virtual void OnAccountNameChanged (AccountNameChangedEventArgs e)
		{
			if (AccountNameChanged != null) AccountNameChanged(this, e);
		}
		
		[XmlIgnore]
		public string Nickname
		{
			get{return nickname;}
			set
			{
				nickname = value;
				OnAccountNameChanged(new AccountNameChangedEventArgs(value));
			}
		}

		/// <summary>
		/// Same field as Nickname but with no event, so loading from XML never raises
		/// AccountNameChanged.
		/// </summary>
		[XmlElement("Nickname")]
		public string Nick
		{
			get{return nickname;}
			set{nickname = value;}
		}

		[XmlElement]
		public string Address
		{
			get{return address;}
			set{address = value;}
		}
	
		[XmlIgnore]
		public string Username
		{
			// The field holds the encrypted form; every read decrypts it, and User writes the
			// encrypted form to XML unchanged.
			get{return TangoEncrypt.Decrypt(username);}
			set{username = TangoEncrypt.Encrypt(value);}
		}

		[XmlElement("Username")]
		public string User
		{
			get{return username;}
			set{username = value;}
		}
		
		[XmlIgnore]
		public string Password
		{
			// Same scheme as Username: encrypted in the field and in XML, plain only through this
			// property.
			get{return TangoEncrypt.Decrypt(password);}
			set{password = TangoEncrypt.Encrypt(value);}
		}

		[XmlElement("Password")]
		public string Pass
		{
			get{return password;}
			set{password = value;}
		}

		[XmlElement]
		public string Port
		{
			get{return port;}
			set{port = value;}
		}
	
		[XmlElement]
		public string Folder
		{
			get{return folder;}
			set{folder = value;}
		}
		
		[XmlElement]				
		public bool SavePassword
		{
			get{return savePassword;}
			set{savePassword = value;}
		}
		
		[XmlElement]
		public string TransferType
		{
			get{return transferType;}
			set{transferType = value;}
		}

		[XmlElement]
		public bool Passive
		{
			get{return passive;}
			set{passive = value;}
		}
		
		[XmlElement]
		public string Color
		{
			get{return color;}
			set{color = value;}
		}

		[XmlElement]
		public System.Drawing.Point Location
		{
			get{return location;}
			set{location = value;}
		}

		[XmlElement]
		public string Resume
		{
			get{return resume;}
			set{resume = value;}
		}
	}
}
