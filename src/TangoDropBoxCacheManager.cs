#region

using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

#endregion

namespace Selnodor.TangoDropBox
{
    public class TangoDropBoxCacheManager
    {
        /// <summary>
        /// The leading backslash is the separator between the folder path and the file name when
        /// the two are joined.
        /// </summary>
        private const String PREF_FILE_NAME_XML = "\\DropBoxCache.xml";

        private String filePathXML;
        private TangoDropBoxCache cache;

        public TangoDropBoxCacheManager()
        {
            this.filePathXML = Application.LocalUserAppDataPath + PREF_FILE_NAME_XML;
            LoadXML(filePathXML);
        }

        /// <summary>
        /// The parameter hides the field, so loading from another path replaces the cache but Save
        /// still writes to the path set in the constructor.
        /// </summary>
        public void LoadXML(String filePathXML)
        {
            try
            {
                cache = LoadBoxesXML(filePathXML);
            }
            catch (Exception)
            {
            }
        }

        public TangoDropBoxCache LoadBoxesXML(String path)
        {
            try
            {
                TextReader reader = new StreamReader(path);
                XmlSerializer serializer = new XmlSerializer(typeof(TangoDropBoxCache));
                TangoDropBoxCache loaded = (TangoDropBoxCache)serializer.Deserialize(reader);
                reader.Close();
                return loaded;
            }
            catch (Exception)
            {
                try
                {
                    TextReader reader = new StreamReader(path.Replace("3.0.0.0", "2.0.0.0"));
                    XmlSerializer serializer = new XmlSerializer(typeof(TangoDropBoxCache));
                    TangoDropBoxCache loaded = (TangoDropBoxCache)serializer.Deserialize(reader);
                    reader.Close();
                    return loaded;
                }
                catch (Exception)
                {
                    try
                    {
                        TextReader reader = new StreamReader(path.Replace("3.0.0.0", "1.0.0.0"));
                        XmlSerializer serializer = new XmlSerializer(typeof(TangoDropBoxCache));
                        TangoDropBoxCache loaded = (TangoDropBoxCache)serializer.Deserialize(reader);
                        reader.Close();
                        return loaded;
                    }
                    catch (Exception)
                    {
                        return new TangoDropBoxCache();
                    }
                }
            }
        }

        public bool Save()
        {
            return SaveBoxesXML(cache, filePathXML);
        }

        /// <summary>
        /// Overwrites any existing file at path; a failure while creating the writer or serializing
        /// comes back as false rather than an exception.
        /// </summary>
        public bool SaveBoxesXML(Object o, String path)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TangoDropBoxCache));
                TextWriter writer = new StreamWriter(path);
                serializer.Serialize(writer, o);
                writer.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public TangoDropBoxCache Cache
        {
            get
            {
                return cache;
            }
        }
    }
}
