/*
 * Keeps a list of box names that XML stores as a string array under BoxNames, while the list
 * property itself is skipped.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace Selnodor.TangoDropBox
{
	[System.Xml.Serialization.XmlRoot("DropBoxCache")]
	public class TangoDropBoxCache
	{
		private ArrayList boxNames = new ArrayList();

		public TangoDropBoxCache()
		{
		}

		[XmlIgnore]
		public ArrayList BoxNames
		{
			get
			{
				return boxNames;
			}
			set
			{
				boxNames = value;
			}
				
		}


		[XmlArray("BoxNames")]
		public String[] BoxNamesTypesArray
		{
			get
			{
				// Throws if any entry in the list is not a String.
				return (String[])boxNames.ToArray(typeof(String));
			}
			set
			{
				boxNames = new ArrayList(value);
			}

		}
	}
}
