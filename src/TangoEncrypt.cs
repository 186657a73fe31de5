using System;
using System.Text;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// The encoding of the account and proxy fields in the settings files: the UTF-8 bytes are
	/// mixed with a key of their own kind (plain, locked Tango, locked Agile) and stored as Base64,
	/// so the file holds no plain text. An empty value stays empty.
	/// </summary>
	public class TangoEncrypt
	{
		private const string KEY = "Selnodor DropBox";
		private const string TANGO_LOCKED_KEY = "Tango DropBox Locked";
		private const string AGILE_LOCKED_KEY = "Agile Paper Locked";

		public static string Encrypt(string value)
		{
			return Encode(value, KEY);
		}

		public static string Decrypt(string value)
		{
			return Decode(value, KEY);
		}

		public static string TangoLockedEncrypt(string value)
		{
			return Encode(value, TANGO_LOCKED_KEY);
		}

		public static string TangoLockedDecrypt(string value)
		{
			return Decode(value, TANGO_LOCKED_KEY);
		}

		public static string AgileLockedEncrypt(string value)
		{
			return Encode(value, AGILE_LOCKED_KEY);
		}

		public static string AgileLockedDecrypt(string value)
		{
			return Decode(value, AGILE_LOCKED_KEY);
		}

		private static string Encode(string value, string key)
		{
			if(value == null || value.Length == 0)
				return "";
			return Convert.ToBase64String(Mix(Encoding.UTF8.GetBytes(value), key));
		}

		private static string Decode(string value, string key)
		{
			if(value == null || value.Length == 0)
				return "";
			return Encoding.UTF8.GetString(Mix(Convert.FromBase64String(value), key));
		}

		private static byte[] Mix(byte[] data, string key)
		{
			byte[] keyBytes = Encoding.UTF8.GetBytes(key);
			for(int i = 0; i < data.Length; i++)
			{
				data[i] ^= (byte)(keyBytes[i % keyBytes.Length] + i);
			}
			return data;
		}
	}
}
