using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections;

namespace Selnodor.TangoDropBox
{
	public class TangoDropBoxCacheManager
	{	
		private const string PREF_FILE_NAME_XML = @"\DropBoxCache.xml";
		private string filePathXML;

		private TangoDropBoxCache cache;

		public TangoDropBoxCacheManager()
		{				
			filePathXML = Application.LocalUserAppDataPath+PREF_FILE_NAME_XML;
			// The field is passed as the argument; inside LoadXML the parameter of the same name
			// shadows it.
			LoadXML(filePathXML);
		}
		
		public void LoadXML(string filePathXML)
		{			
			try
            {
                cache = LoadBoxesXML(filePathXML);
            }
            catch
            {
            }
		}
		
		/// <summary>
		/// When neither file can be read an empty cache is returned, and the next Save writes over
		/// the unread file without keeping a copy.
		/// </summary>
		public TangoDropBoxCache LoadBoxesXML(string path)
		{			
			try
			{
				TextReader textReader = new StreamReader(path);
				XmlSerializer deserializer = new XmlSerializer(typeof(TangoDropBoxCache)); 
				TangoDropBoxCache o = (TangoDropBoxCache)deserializer.Deserialize(textReader);
				textReader.Close();

                return o;
			}
			catch
			{
				try
				{
					//See if this is a pre version 2 cache file
					TextReader textReader = new StreamReader(path.Replace("2.0.0.0", "1.0.0.0"));
					XmlSerializer deserializer = new XmlSerializer(typeof(TangoDropBoxCache));
                    TangoDropBoxCache o = (TangoDropBoxCache)deserializer.Deserialize(textReader);
					textReader.Close();

					return o;
				}
				catch
				{
					return new TangoDropBoxCache();
				}
			}
		}			

		/// <summary>
		/// Reports the outcome as true or false; write errors do not reach the caller.
		/// </summary>
		public bool Save()
		{
			return SaveBoxesXML(cache, filePathXML);
		}

		public bool SaveBoxesXML(object o, string path)
		{
			try
			{					
				XmlSerializer serializer = new XmlSerializer(typeof(TangoDropBoxCache)); 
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

		public TangoDropBoxCache Cache
		{
			get{return cache;}
		}
	}

	[XmlRoot("DropBoxCache")]
	public class TangoDropBoxCache
	{		
		/// <summary>
		/// Set here so a cache loaded from a file with no BoxNames element still holds an empty
		/// list.
		/// </summary>
		private ArrayList boxNames = new ArrayList(); 
		
		public TangoDropBoxCache()
		{		}

		[XmlIgnore]
		public ArrayList BoxNames
		{
			get{return boxNames;}
			set{boxNames = value;}
		}

		[XmlArray("BoxNames")]
		public string[] BoxNamesTypesArray
		{
			// Any entry that is not a string makes ToArray throw.
			get{return (string[]) boxNames.ToArray(typeof(string));}
			set{boxNames = new ArrayList(value);}
		}
	}
}
