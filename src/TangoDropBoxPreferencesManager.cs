using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
	public class TangoDropBoxPreferencesManager
	{
		private const String PREF_FILE_NAME_XML = "\\Preferences.xml";

		private string filePathXML;

		private TangoDropBoxPreferences preferences;

		public TangoDropBoxPreferencesManager()
		{

			filePathXML = Application.LocalUserAppDataPath + PREF_FILE_NAME_XML;

			// Sets preferences before Save, ManageAsciiTypes or the getter can use it;
			// LoadPreferencesXML returns a new instance when every read fails.
			LoadXML(filePathXML);

		}

		public void LoadXML(string filePathXML)
		{
		
			try
			{
				preferences = LoadPreferencesXML(filePathXML);
				
			}
			catch
			{
			}

		}
		
		public TangoDropBoxPreferences LoadPreferencesXML(string path)
		{
			try 
			{
				TextReader textReader = new StreamReader(path);
			  
				XmlSerializer deserializer = new XmlSerializer(typeof(TangoDropBoxPreferences));
			  
				TangoDropBoxPreferences p = (TangoDropBoxPreferences)deserializer.Deserialize(textReader);
			  
				textReader.Close();

				return p;
			    
			}
			catch
			{
				
				try
				{
					TextReader textReader = new StreamReader(path.Replace("3.0.0.0", "2.0.0.0"));
			  
					XmlSerializer deserializer = new XmlSerializer(typeof(TangoDropBoxPreferences));
			  
					TangoDropBoxPreferences p = (TangoDropBoxPreferences)deserializer.Deserialize(textReader);
			  
					textReader.Close();

					return p;
				}
				catch
				{
					try
					{
						TextReader textReader = new StreamReader(path.Replace("3.0.0.0", "1.0.0.0"));
			  
						XmlSerializer deserializer = new XmlSerializer(typeof(TangoDropBoxPreferences));

						TangoDropBoxPreferences p = (TangoDropBoxPreferences)deserializer.Deserialize(textReader);
			  
						textReader.Close();

						return p;
					}
					catch
					{
						// Every attempt failed, so defaults are returned instead of an exception.
						return new TangoDropBoxPreferences();
					}
				}
			}
		}

		
		public bool Save()
		{
			return SavePreferencesXML(preferences,filePathXML);
		}

		public bool SavePreferencesXML(Object o, string path)
		{
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(TangoDropBoxPreferences));
				// StreamWriter overwrites any existing file at path.
				TextWriter textWriter = new StreamWriter(path);
				serializer.Serialize(textWriter, o);
				textWriter.Close();
				return true;
			}
			catch(Exception )
			{
				// Failure shows only in the false return, which Save passes on to its caller.
				return false;
			}
		}


		public void ManageAsciiTypes()
		{
		
			TangoAsciiTypesDialog typeDialog = new TangoAsciiTypesDialog(this);
		
			if(typeDialog.ShowDialog() == DialogResult.OK)
			{
				preferences.AsciiTypes.Clear();
				// The dialog's list replaces the stored one and is saved only when the user closes
				// the dialog with OK.
				preferences.AsciiTypes = typeDialog.NewTypes;
				Save();
			}

		
		}





		public TangoDropBoxPreferences Preferences
		{

			get
			{
				return preferences;
			}

			set
			{
			}
		}
	
		
	}
}
