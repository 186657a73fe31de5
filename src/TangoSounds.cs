using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Summary description for TangoSounds.
	/// </summary>

	[Serializable]
	public class TangoSounds
	{
		[Flags]
		public enum SoundFlags
		{
			SND_SYNC        = 0x000000,  /* play synchronously (default) */
			SND_ASYNC       = 0x000001,  /* play asynchronously */
			SND_NODEFAULT   = 0x000002,  /* silence (!default) if sound not found */
			SND_MEMORY      = 0x000004,  /* pszSound points to a memory file */
			SND_LOOP        = 0x000008,  /* loop the sound until next sndPlaySound */
			SND_NOSTOP      = 0x000010,  /* don't stop any currently playing sound */
			SND_NOWAIT      = 0x002000,  /* don't wait if the driver is busy */
			SND_ALIAS       = 0x010000,  /* name is a registry alias */
			SND_ALIAS_ID    = 0x110000,  /* alias is a predefined id */
			SND_FILENAME    = 0x020000,  /* name is file name */
			SND_RESOURCE    = 0x040004   /* name is resource name or atom */
		}

		/// <summary>
		/// This overload takes a byte array, so a WAV image held in memory can be passed with
		/// SND_MEMORY.
		/// </summary>
		[DllImport("Winmm.dll")]
		static extern bool PlaySound(byte[] data, IntPtr hMod, uint dwFlags);

		/// <summary>
		/// Every Play method checks this, so setting On to false silences all cues.
		/// </summary>
		private bool on = true;
		public TangoSounds()
		{

		}

		private void PlayWavResource(string wav)
		{
			string dropDll = "Selnodor.TangoDropBox";
			// Resource names carry the namespace prefix, for example
			// "Selnodor.TangoDropBox.Click.wav". A missing resource plays nothing.
			Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(dropDll + "." + wav);
			if (stream == null)
				return;
			byte[] data = new byte[stream.Length];
			stream.Read(data, 0, (int) stream.Length);
			// Without SND_ASYNC the call blocks until the sound ends. SND_NOSTOP skips this sound
			// while another one is playing, and SND_NOWAIT returns at once if the driver is busy.
			PlaySound(data, IntPtr.Zero, (uint) (SoundFlags.SND_MEMORY | SoundFlags.SND_NOSTOP | SoundFlags.SND_NOWAIT));
		}

		public void PlayChimes()
		{
			if (on)
				PlayWavResource("TangoChimes.wav");
		}

		public void PlayClick()
		{
			if (on)
				PlayWavResource("Click.wav");
		}

		public void PlayUploadComplete()
		{
			if (on)
				PlayWavResource("UploadComplete.wav");
		}

		public void PlayDownloadComplete()
		{
			if (on)
				PlayWavResource("DownloadComplete.wav");
		}

		public void PlayDeleteComplete()
		{
			if (on)
				PlayWavResource("DeleteComplete.wav");
		}

		public void PlayError()
		{
			if (on)
				PlayWavResource("Error.wav");
		}

		public bool On
		{
			get {return on;}
			set {on = value;}
		}
	}
}
