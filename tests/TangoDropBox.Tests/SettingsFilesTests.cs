/*
 * Round-trips the program's three data files without a running form: the account list through
 * XmlSerializer, and the box-name cache and preferences through their managers. A locked account
 * hides its credentials and folder in the XML, an unlocked one only its user name and password,
 * and both read back as set. Broken files fall back to defaults. The last test points
 * XDG_DATA_HOME at a temporary versioned folder, so the preferences manager can find a version-one
 * file and the account manager can set aside an unreadable Accounts.xml.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Selnodor.TangoDropBox;
using Xunit;

namespace Selnodor.TangoDropBox.Tests
{
	public class SettingsFilesTests
	{
		/// <summary>
		/// The user, password and folder all carry the nickname, so each read-back can be checked
		/// against the nickname alone.
		/// </summary>
		static TangoDropBoxAccount NewAccount(string nickname, bool locked)
		{
			TangoDropBoxAccount account = new TangoDropBoxAccount();
			// Locked must be set before the encoded fields, as the account class says.
			account.Locked = locked;
			account.Nickname = nickname;
			account.Address = "127.0.0.1";
			account.Username = "user-" + nickname;
			account.Password = "secret-" + nickname;
			account.Port = "2121";
			account.Folder = "/upload/" + nickname;
			return account;
		}

		[Fact]
		public void AccountListSurvivesXmlSaveAndLoad()
		{
			TangoDropBoxAccounts accounts = new TangoDropBoxAccounts();
			accounts.AddAccount(NewAccount("Home", false));
			accounts.AddAccount(NewAccount("Work", true));

			XmlSerializer serializer = new XmlSerializer(typeof(TangoDropBoxAccounts));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, accounts);
			string xml = writer.ToString();

			// The user names and passwords of both accounts are absent from the XML; the folder is
			// hidden only for the locked Work account and stays readable for Home.
			Assert.DoesNotContain("user-Home", xml);
			Assert.DoesNotContain("secret-Home", xml);
			Assert.DoesNotContain("user-Work", xml);
			Assert.DoesNotContain("secret-Work", xml);
			Assert.DoesNotContain("/upload/Work", xml);
			Assert.Contains("/upload/Home", xml);

			TangoDropBoxAccounts loaded = (TangoDropBoxAccounts)serializer.Deserialize(new StringReader(xml));
			Assert.Equal(2, loaded.Accounts.Count);
			foreach(TangoDropBoxAccount account in loaded.Accounts)
			{
				Assert.Equal("127.0.0.1", account.Address);
				// Each account decodes its fields with the scheme its Locked flag chose, so the
				// plain values come back.
				Assert.Equal("user-" + account.Nickname, account.Username);
				Assert.Equal("secret-" + account.Nickname, account.Password);
				Assert.Equal("2121", account.Port);
				Assert.Equal("/upload/" + account.Nickname, account.Folder);
			}
			// Work was added second, so it is item 1, and its Locked flag survives the file.
			Assert.True(((TangoDropBoxAccount)loaded.Accounts[1]).Locked);
			// The same stored field does not read back as plain text under the unlocked scheme.
			Assert.NotEqual("user-Work", TangoEncrypt.Decrypt(((TangoDropBoxAccount)loaded.Accounts[1]).User));
		}

		[Fact]
		public void CacheAndPreferencesFilesRoundTripAndFallBackToDefaults()
		{
			// These paths name the same files as ProgramHelpers.DataFile; both are deleted first
			// so that each manager starts with no file.
			string cacheFile = Application.LocalUserAppDataPath + "/DropBoxCache.xml";
			string prefsFile = Application.LocalUserAppDataPath + "/Preferences.xml";
			File.Delete(cacheFile);
			File.Delete(prefsFile);

			TangoDropBoxCacheManager cache = new TangoDropBoxCacheManager();
			// With no file, the cache has no box names and the preferences take their defaults,
			// size 128 among them.
			Assert.Empty(cache.Cache.BoxNames);
			cache.Cache.BoxNames.Add("Home");
			cache.Cache.BoxNames.Add("Work");
			Assert.True(cache.Save());

			TangoDropBoxPreferencesManager prefs = new TangoDropBoxPreferencesManager();
			Assert.Equal(128, prefs.Preferences.Size);
			prefs.Preferences.Size = 96;
			prefs.Preferences.Opacity = 0.5;
			prefs.Preferences.Sound = false;
			prefs.Preferences.Proxy.Address = "127.0.0.1";
			prefs.Preferences.Proxy.Password = "proxy-secret";
			prefs.Preferences.AsciiTypes.Clear();
			prefs.Preferences.AsciiTypes.Add(".txt");
			// Save returns true when the file is written, and the proxy password set above is not
			// in it as plain text.
			Assert.True(prefs.Save());
			Assert.DoesNotContain("proxy-secret", File.ReadAllText(prefsFile));

			// Fresh managers read the files back: the box names in order and each changed
			// preference.
			Assert.Equal(new object[] { "Home", "Work" }, new TangoDropBoxCacheManager().Cache.BoxNames.ToArray());
			TangoDropBoxPreferences loaded = new TangoDropBoxPreferencesManager().Preferences;
			Assert.Equal(96, loaded.Size);
			Assert.Equal(0.5, loaded.Opacity);
			Assert.False(loaded.Sound);
			Assert.Equal("127.0.0.1", loaded.Proxy.Address);
			Assert.Equal("proxy-secret", loaded.Proxy.Password);
			Assert.Equal(new object[] { ".txt" }, loaded.AsciiTypes.ToArray());

			// A cut-off XML and a text that is not XML are both read as if there were no file: an
			// empty cache and default preferences, with sound on and .html among the ASCII types.
			File.WriteAllText(cacheFile, "<DropBoxCache><BoxNames>");
			File.WriteAllText(prefsFile, "not xml");
			Assert.Empty(new TangoDropBoxCacheManager().Cache.BoxNames);
			TangoDropBoxPreferences defaults = new TangoDropBoxPreferencesManager().Preferences;
			Assert.Equal(128, defaults.Size);
			Assert.True(defaults.Sound);
			Assert.Contains(".html", defaults.AsciiTypes.ToArray());
			File.Delete(cacheFile);
			File.Delete(prefsFile);
		}

		[Fact]
		public void AVersionOnePreferencesFileIsReadAndAnUnreadableAccountsFileIsKeptAside()
		{
			// The program's data folder ends in its version, 3.0.0.0; under the test runner it
			// ends in the runner's, so the run's data folder takes the program's version here.
			string data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
			string root = Path.Combine(Path.GetTempPath(), "tango-versions-" + Guid.NewGuid().ToString("N"));
			// The old value is kept in data and put back in finally, and the temporary root is
			// removed, so later tests use the usual folder.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "3.0.0.0"));
			try
			{
				string current = Application.LocalUserAppDataPath;
				string versionOne = current.Replace("3.0.0.0", "1.0.0.0");
				Directory.CreateDirectory(versionOne);
				TangoDropBoxPreferencesManager prefs = new TangoDropBoxPreferencesManager();
				prefs.Preferences.Size = 64;
				Assert.True(prefs.SavePreferencesXML(prefs.Preferences, versionOne + "/Preferences.xml"));
				string unread = "<TangoDropBoxAccounts><Accounts><TangoDropBoxAccount>";
				// An Accounts.xml cut off mid-element, which the account manager cannot read.
				File.WriteAllText(current + "/Accounts.xml", unread);

				Assert.Equal(64, new TangoDropBoxPreferencesManager().Preferences.Size);
				// The manager starts with no accounts; after an account is added, the unreadable
				// text is found in Accounts.xml.unread, unchanged.
				TangoDropBoxAccountManager accounts = new TangoDropBoxAccountManager(null);
				Assert.Empty(accounts.Accounts);
				accounts.AddAccount(NewAccount("Added", false));
				Assert.Equal(unread, File.ReadAllText(current + "/Accounts.xml.unread"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
				Directory.Delete(root, true);
			}
		}
	}
}
