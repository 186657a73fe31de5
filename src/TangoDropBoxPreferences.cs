/*
 * Holds the user's display and transfer preferences as an XML-serializable object with built-in
 * defaults: stay on top, sound on, no position lock, full opacity, size 128, and a list of file
 * extensions uploaded in ASCII mode. The extension list is an ArrayList that reaches XML through a
 * string array.
 */
using System.Xml.Serialization;
using System.Collections;

namespace Selnodor.TangoDropBox
{
	[XmlRoot("Preferences")]
	public class TangoDropBoxPreferences
	{
		private TangoProxy proxy = new TangoProxy();
		private bool stayOnTop = true;
		private bool lockPosition = false;
		private bool sound = true;
		private double opacity = 1.0;
		private int size = 128;
		/// <summary>
		/// The same defaults appear in AddDefaultAsciiTypes, which ResetAsciiTypes uses, so the two
		/// lists must stay equal. Entries are lower case with a leading dot, the form GetExtension
		/// produces.
		/// </summary>
		private ArrayList asciiTypes = new ArrayList(new string[] {".html", ".htm", ".shtml", ".php", ".cgi", ".js", ".css", ".cnf",
																    ".forward", ".htaccess", ".map", ".txt", ".grp", ".ctl", ".asc",
																    ".bat", ".text", ".ini", ".cs", ".vb", ".c", ".cpp", ".h", ".java", ".l", ".m", ".p",
																    ".py", ".pas", ".php3", ".pl", ".pm", ".rb", ".sh", ".y"});
		
		public TangoDropBoxPreferences()
		{		}
		
		private void AddDefaultAsciiTypes()
		{
			asciiTypes.AddRange(new string[] {".html", ".htm", ".shtml", ".php", ".cgi", ".js", ".css", ".cnf",
					       ".forward", ".htaccess", ".map", ".txt", ".grp", ".ctl", ".asc",
					       ".bat", ".text", ".ini", ".cs", ".vb", ".c", ".cpp", ".h", ".java", ".l", ".m", ".p",
				               ".py", ".pas", ".php3", ".pl", ".pm", ".rb", ".sh", ".y"});
		}
		
		/// <summary>
		/// Clearing first means the list ends up holding the defaults only, with no duplicates.
		/// </summary>
		public void ResetAsciiTypes()
		{
			asciiTypes.Clear();
			AddDefaultAsciiTypes();
		}
		
		[XmlElement]
		public TangoProxy Proxy
		{
			get{return proxy;}
			set{proxy = value;}
		}

		[XmlElement]
		public bool StayOnTop
		{
			get{return stayOnTop;}
			set{stayOnTop = value;}
		}

		[XmlElement]
		public bool LockPosition
		{
			get{return lockPosition;}
			set{lockPosition = value;}
		}

		[XmlElement]
		public bool Sound
		{
			get{return sound;}
			set{sound = value;}
		}
		
		[XmlIgnore]
		public ArrayList AsciiTypes
		{
			get{return asciiTypes;}
			set{asciiTypes = value;}
		}
		
		[XmlArray("AsciiTypes")]
		public string[] AsciiTypesArray
		{
			get{return (string[])asciiTypes.ToArray(typeof(string));}
			// A loaded array replaces the default list rather than adding to it, so extensions
			// removed by the user stay removed.
			set{asciiTypes = new ArrayList(value);}
		}

		[XmlElement]
		public double Opacity
		{
			get{return opacity;}
			set{opacity = value;}
		}

		[XmlElement]
		public int Size
		{
			get{return size;}
			set{size = value;}
		}
	}
}
