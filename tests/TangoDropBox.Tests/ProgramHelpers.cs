using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The program's forms share static state (edition, ad loader, accepted certificates): one test at
// a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selnodor.TangoDropBox.Tests
{
	/// <summary>
	/// What the tests need around the program: its data folder, its private parts, and answers
	/// to the modal dialogs it opens.
	/// </summary>
	static class ProgramHelpers
	{
		/// <summary>The folder and port of the local FTP server the tests run against.</summary>
		public static string ServerRoot
		{
			get { return Environment.GetEnvironmentVariable("TANGO_FTP_ROOT"); }
		}

		public static string ServerPort
		{
			get { return Environment.GetEnvironmentVariable("TANGO_FTP_PORT"); }
		}

		public static string DataFile(string name)
		{
			return Path.Combine(Application.LocalUserAppDataPath, name);
		}

		/// <summary>Removes the files the program keeps between runs, for a first start.</summary>
		public static void CleanData()
		{
			foreach(string name in new string[] { "Accounts.xml", "DropBoxCache.xml", "Preferences.xml" })
				File.Delete(DataFile(name));
		}

		/// <summary>Starts the program on clean data as Main does, in the standard edition.</summary>
		public static TangoNotifyForm StartProgram()
		{
			CleanData();
			Registrar.IsPro = false;
			TangoNotifyForm main = new TangoNotifyForm();
			// Show raises Load, as Application.Run in Main does.
			main.Show();
			return main;
		}

		/// <summary>An account of the local FTP server's user, in folder.</summary>
		public static TangoDropBoxAccount ServerAccount(string nickname, bool locked, string folder)
		{
			TangoDropBoxAccount account = new TangoDropBoxAccount();
			// Locked is set first: the encoded fields take its scheme when they are set.
			account.Locked = locked;
			account.Nickname = nickname;
			account.Address = "127.0.0.1";
			account.Port = ServerPort;
			account.Username = "tango";
			account.Password = "dropbox";
			account.Folder = folder;
			return account;
		}

		/// <summary>
		/// Drops the paths on the box's picture, as the desktop does, and waits for the upload
		/// session to end. Returns the dialogs that opened, answered by answer.
		/// </summary>
		public static List<Form> Drop(TangoDropBox box, Func<Form, DialogResult> answer, params string[] paths)
		{
			Form picture = Field<Form>(box, "_boxForm");
			DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
			return AnswerDialogs(delegate
			{
				Call(picture, "OnDragDrop", e);
				Assert.True(WaitFor(delegate { return !box.Progress; }, 30));
			}, answer);
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		/// <summary>Runs a private method of the program, as the event it handles would.</summary>
		public static object Call(object owner, string name, params object[] args)
		{
			try
			{
				return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
			}
			catch(TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		/// <summary>
		/// Runs action; each modal dialog that opens meanwhile is passed to answer, on the
		/// dialog's own thread, which may fill it in and returns the button pressed. Returns the
		/// dialogs, in the order they opened.
		/// </summary>
		public static List<Form> AnswerDialogs(Action action, Func<Form, DialogResult> answer)
		{
			List<Form> seen = new List<Form>();
			Exception[] failure = new Exception[1];
			bool[] done = new bool[1];
			// A thread of its own watches, as a dialog may open on another thread while this one
			// waits, or while an answer on this one opens the next dialog.
			System.Threading.Thread watcher = new System.Threading.Thread(delegate()
			{
				while(!done[0])
				{
					foreach(Form form in OpenForms())
					{
						if(form.Modal && form.Visible && form.IsHandleCreated && !seen.Contains(form))
						{
							seen.Add(form);
							form.BeginInvoke(new MethodInvoker(delegate
							{
								try
								{
									form.DialogResult = answer(form);
								}
								catch(Exception e)
								{
									// The dialog closes, so the failure can end the test.
									failure[0] = failure[0] ?? e;
									form.DialogResult = DialogResult.Cancel;
								}
							}));
						}
					}
					System.Threading.Thread.Sleep(50);
				}
			});
			watcher.IsBackground = true;
			watcher.Start();
			try
			{
				action();
			}
			finally
			{
				done[0] = true;
				watcher.Join();
			}
			if(failure[0] != null)
				throw failure[0];
			return seen;
		}

		private static List<Form> OpenForms()
		{
			List<Form> forms = new List<Form>();
			try
			{
				foreach(Form form in Application.OpenForms)
					forms.Add(form);
			}
			catch(InvalidOperationException)
			{
				// The list changed while it was read; the next look sees it.
			}
			return forms;
		}

		/// <summary>Pumps the message queue until condition holds or the seconds pass.</summary>
		public static bool WaitFor(Func<bool> condition, int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while(!condition())
			{
				if(DateTime.Now > end)
					return false;
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			return true;
		}
	}
}
