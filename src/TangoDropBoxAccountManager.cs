using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections;


namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Summary description for TangoDropBoxAccountManager.
	/// </summary>
	public class TangoDropBoxAccountManager
	{
		#region Members

		/// <summary>
		/// LocalUserAppDataPath has no trailing separator, so the file name carries its own
		/// backslash.
		/// </summary>
		private const string ACCTS_FILE_NAME_XML = @"\Accounts.xml";
		private string filePathXML;
		private string importPathXML;
		private string exportPathXML;
		private TangoDropBoxAccounts accounts;
		private TangoNotifyForm mainForm;
		private bool import;
		
		#region Import/Export
		public bool Import
		{
			get {return this.import;}
			set {this.import = value;}
		}
		public string ImportPath
		{
			get {return importPathXML;}
			set {importPathXML = value;}
		}
		public string ExportPath
		{
			get {return this.exportPathXML;}
			set {this.exportPathXML = value;}
		}
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Creates and initilize's the manager.
		/// </summary>
		/// <remarks>
		/// All account files are stored in Application data folders.
		/// </remarks>
		public TangoDropBoxAccountManager(TangoNotifyForm mf)
		{
			this.mainForm = mf;
			//Determine the path of the accounts file

			//XML
			filePathXML = System.Windows.Forms.Application.LocalUserAppDataPath + ACCTS_FILE_NAME_XML;

			//Load this file into memory
			string firstAccount;
			// import is false here, so this reads the saved file. LoadAccountsXML falls back to an
			// empty set, so accounts is not null afterwards.
			Load(out firstAccount);
		}
		#endregion
		#region Methods

		#region Accounts Collection
		/// <summary>
		/// Gets the accounts
		/// </summary>
		public ArrayList Accounts
		{
			get {return accounts.Accounts;}
			set {}
		}

		/// <summary>
		/// Returns true if an account is found, false otherwise
		/// </summary>
		public bool AccountNickExists(string nickname)
		{
			foreach (TangoDropBoxAccount account in Accounts)
			{
				if (account.Nickname == nickname)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the specified account's information
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public TangoDropBoxAccount GetAccount(string name)
		{
			foreach (TangoDropBoxAccount acct in accounts.Accounts)
			{
				if (acct.Nickname == name) return acct;
			}
			return null;
		}

		/// <summary>
		/// Adds an account to the database
		/// </summary>
		/// <param name="acct"></param>
		public void AddAccount(TangoDropBoxAccount acct)
		{
			// Every add rewrites the whole file, so importing N accounts writes it N+1 times
			// counting the final Save.
			accounts.AddAccount(acct);
			Save();
		}

		public void RemoveAccount(int index)
		{
			// The nickname is read before removal so the main form can close that account's box.
			// The index must be in range.
			string name = ((TangoDropBoxAccount)accounts.Accounts[index]).Nickname;
			accounts.Accounts.RemoveAt(index);
			this.Save();
			this.mainForm.CloseBox(name);
		}
		/// <summary>
		/// Loads the accounts file, or imports accounts from a .dropBox (XML) file on HD when importing
		/// </summary>
		/// <param name="firstAccount">Nickname of the first imported account.</param>
		public bool Load(out string firstAccount)
		{			
			firstAccount = "";
			bool isFirst = true;
			if (import)
			{
				try
				{
					TangoDropBoxAccounts accts = (TangoDropBoxAccounts) LoadAccountsXML(this.importPathXML);
					if (accts.Accounts.Count == 0)
						return false;
					TangoDropBoxAccount existing;
					foreach (TangoDropBoxAccount acct in accts.Accounts)
					{
						existing = GetAccount(acct.Nickname);
						if (existing == null)
						{
							AddAccount(acct);
							if (isFirst)
							{
								firstAccount = acct.Nickname;
								isFirst = false;
							}
						}
						else
						{
							// A clash renames the imported account itself. If "Home" exists it
							// becomes "Home 2", and while that is taken too, the previous number is
							// replaced by the next one: "Home 3" ... "Home 10", "Home 11".
							acct.Nickname += " 2";
							int i = 2;
							while (GetAccount(acct.Nickname) != null)
							{
								acct.Nickname = acct.Nickname.Remove(acct.Nickname.Length - i.ToString().Length);
								i++;
								acct.Nickname += i;
							}
							AddAccount(acct);
							if (isFirst)
							{
								firstAccount = acct.Nickname;
								isFirst = false;
							}
						}
					}
				}
				catch
				{
					TangoGenericErrorDialog dialog = new TangoGenericErrorDialog(this.mainForm);
					dialog.TitleText = "Import Error";
					dialog.LabelText = "There was an error importing the accounts.";
					dialog.ShowDialog();
					return false;
				}
				finally
				{
					// This runs on every exit, including the empty-file return and the error path,
					// so accounts added before a failure are still saved.
					Save();
				}
			}
			else
			{
				try
				{
					this.accounts = (TangoDropBoxAccounts) LoadAccountsXML(this.filePathXML);
				}
				catch
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Saves the account database to the Application Data folder.
		/// </summary>
		public void Save()
		{
			SaveAccountsXML(accounts, filePathXML);
		}
		/// <summary>
		/// Writes to the path argument, not to the ExportPath property.
		/// </summary>
		public void Export(TangoDropBoxAccounts accs, string exportPathXML)
		{
			SaveAccountsXML(accs, exportPathXML);
		}

		/// <summary>
		/// Wraps a text reader so that DTDs and external entities are not processed.
		/// </summary>
		private static XmlReader SafeReader(TextReader reader)
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			return XmlReader.Create(reader, settings);
		}

		/// <summary>
		/// Loads an account file from disk storage.
		/// </summary>
		/// <param name="path">The full path of the file including its name.</param>
		/// <returns>Object representing the loaded account file.</returns>
		private object LoadAccountsXML(string path)
		{
			TangoDropBoxAccounts accts;
			try
			{
				// LocalUserAppDataPath contains the product version, so on failure the file is
				// retried in folders for other versions. If every attempt fails the result is an
				// empty set, so this never throws.
				XmlSerializer mySerializer = new XmlSerializer(typeof(TangoDropBoxAccounts));
				TextReader myReader = new StreamReader(path);
				accts = (TangoDropBoxAccounts) mySerializer.Deserialize(SafeReader(myReader));
				myReader.Close();
				return accts;
			}
			catch
			{
				try
				{
					XmlSerializer mySerializer = new XmlSerializer(typeof(TangoDropBoxAccounts));
					TextReader myReader = new StreamReader(path.Replace("3.0.0.0", "2.0.0.0"));
					TangoDropBoxAccounts accts1 = (TangoDropBoxAccounts) mySerializer.Deserialize(SafeReader(myReader));
					myReader.Close();
					return accts1;
				}
				catch
				{
					try
					{
						XmlSerializer mySerializer = new XmlSerializer(typeof(TangoDropBoxAccounts));
						TextReader myReader = new StreamReader(path.Replace("3.0.0.0", "1.0.0.0"));
						TangoDropBoxAccounts accts2 = (TangoDropBoxAccounts) mySerializer.Deserialize(SafeReader(myReader));
						myReader.Close();
						return accts2;
					}
					catch
					{							
						// A saved file that cannot be read is copied aside, as the next save
						// writes over it.
						try
						{
							if (path == filePathXML && File.Exists(path))
								File.Copy(path, path + ".unread", true);
						}
						catch
						{
						}
						return new TangoDropBoxAccounts();  // we failed, return a blank
					}
				}
			}
		}

		/// <summary>
		/// Saves an account object to disk storage
		/// </summary>
		/// <param name="o">The object to save, will be casted as the likely object type</param>
		/// <param name="path"></param>
		private bool SaveAccountsXML(object o, string path)
		{
			try
			{
				// The serializer is bound to TangoDropBoxAccounts, so o must be of that type. The
				// file is overwritten, and failures only return false, which Save and Export
				// discard.
				XmlSerializer mySerializer = new XmlSerializer(typeof(TangoDropBoxAccounts));
				TextWriter myWriter = new StreamWriter(path);
				mySerializer.Serialize(myWriter, o);
				myWriter.Close();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
		#endregion
		#endregion
	}	//	class
}	//	namespace
