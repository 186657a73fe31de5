/*
 * Uploads local files and folder trees to the account's FTP server through Rebex.Net.Ftp, running
 * one transfer or folder creation at a time. Upload and CreateDir start an asynchronous put or MKD
 * when idle; while _uploading is set they queue an UploadCreateDirInfo instead, and each
 * completion callback clears the flag and starts the next queued item, so the queue drains in
 * order. _ftpReady is reset when a put starts and set when it ends, letting Upload and Cancel wait
 * out a running transfer under _ftpSync. SessionComplete disconnects and drops the client, so the
 * next Connect or Upload builds a new one. Remote names are built on _mainFolder, which is set
 * only by a successful login.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Threading;
using System.Runtime.CompilerServices;
using Rebex.Net;

namespace Selnodor.TangoDropBox
{
	public class TangoDropBoxFtp
	{
		#region Delegates
		public delegate void FormEvent();
		#endregion

		#region Classes
		/// <summary>
		/// One queued step: a local file and its remote name when directory is false, otherwise a
		/// remote folder path to create.
		/// </summary>
		public class UploadCreateDirInfo
		{
			public bool directory;
			public string file;
			public string remoteName;
			public string dirPath;

			public UploadCreateDirInfo()
			{
				directory = false;
				file = "";
				remoteName = "";
				dirPath = "";
			}
		}
		#endregion

		#region Variables
		private Rebex.Net.Ftp _ftp;
		private Queue _uploads;
		/// <summary>
		/// Set from the start of a put or MKD until its callback; decides whether a call starts
		/// work or queues it.
		/// </summary>
		private bool _uploading = false;
		private TangoDropBox _dropBox;
		private TangoDropBoxAccount _account = null;
		private string _mainFolder;
		private long _transferSize;
		/// <summary>
		/// "", "resume" or "overwrite"; a non-empty value skips the resume dialog for later files,
		/// and SessionComplete passes it to the box.
		/// </summary>
		private string _alwaysTakeAction = "";

		/// <summary>
		/// Starts signaled so the first upload does not block.
		/// </summary>
		private ManualResetEvent _ftpReady;
		private object _ftpSync;

		/// <summary>
		/// Bytes already on the server for the current file; it is the start offset of the put and
		/// the base added to progress.
		/// </summary>
		private long _remoteOffset;

		private Form _mainForm;
		#endregion

		#region Constructor
		public TangoDropBoxFtp(TangoDropBox box)
		{
			_uploads = new Queue();
			_dropBox = box;

			_ftpReady = new ManualResetEvent(true);
			_ftpSync = new object();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// A new client per session, with the account's passive flag and the proxy built from the
		/// main form's proxy settings.
		/// </summary>
		private void SetupFTP()
		{
			_ftp = new Rebex.Net.Ftp();
			_ftp.TransferProgress += new Rebex.Net.FtpTransferProgressEventHandler(_ftp_TransferProgress);
			_ftp.AbortTimeout = 1500;
			_ftp.Passive = _dropBox.Account.Passive;
			_ftp.Proxy = _dropBox.MainForm.ProxyManager.TangoProxyToRebexProxy();
		}

		public bool Connect()
		{
			if (_ftp == null)
				SetupFTP();
		
			bool connected = false;

			// Any state other than Disconnected is taken as connected, with no new login.
			if (_ftp.State != FtpState.Disconnected)
				connected = true;
			else
				connected = ConnectAndLogin();

			return connected;
		}

		/// <summary>
		/// Every failure path shows a dialog, calls SessionComplete so the client is dropped, and
		/// returns false; a missing account returns false without a dialog. The port string goes
		/// through Convert.ToInt32, and a non-numeric port throws FormatException, which no handler
		/// here catches.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private bool ConnectAndLogin()
		{			
			try
			{
				if (_account == null)
					return false;

				try
				{
					_ftp.Connect(_account.Address, Convert.ToInt32(_account.Port));
				}
				catch (FtpException fe)
				{
					TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(_dropBox);
					errorDialog.TitleText = "Connect Error!";
					errorDialog.LabelText = fe.Message;
					errorDialog.ShowDialog();

					SessionComplete();

					return false;
				}
				
				string dropBoxPassword;

				// With no saved password the user types one for this login only; cancelling the
				// dialog ends the session.
				if (!_account.SavePassword)
				{
					TangoPasswordEnterDialog passwordDialog = new TangoPasswordEnterDialog(_dropBox);
					if (passwordDialog.ShowDialog() == DialogResult.OK)
						dropBoxPassword = passwordDialog.Password;
					else
					{
						SessionComplete();
						return false;
					}
				}
				else
				{
					dropBoxPassword = _account.Password;			
				}

				try
				{
					_ftp.Login(_account.Username, dropBoxPassword);
				}
				catch (FtpException fe)
				{
					TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(_dropBox);
					errorDialog.TitleText = "Login Error!";
					errorDialog.LabelText = fe.Message;
					errorDialog.ShowDialog();

					SessionComplete();

					return false;
				}
				// Only a 550 reply gets the folder message; any other failure is rethrown to the
				// outer handler.
				try
				{		
					_ftp.ChangeDirectory(_account.Folder);
				}
				catch (FtpException fe)
				{
					if (fe.Status == FtpExceptionStatus.ErrorResponse)
					{
						if (fe.Response.Code == 550)
						{
							TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(_dropBox);
							errorDialog.TitleText = "Folder Error!";
							errorDialog.LabelText = "The remote folder "+_account.Folder+" does not exist.  Please choose another folder.";
							errorDialog.ShowDialog();

							SessionComplete();

							return false;					
						}
					}
					throw;
				}

				// The server's absolute path to the account folder after the change; every remote
				// name is joined onto it.
				_mainFolder = _ftp.GetCurrentDirectory();					
			}
			catch (FtpException fe)
			{
				MessageBox.Show(fe.Message);
				SessionComplete();
				return false;
			}
		
			return true;
		}

		/// <summary>
		/// Joins with exactly one slash: "/pub" and "a.txt" give "/pub/a.txt", and "/" and "a.txt"
		/// give "/a.txt".
		/// </summary>
		private string GetProperRemotePath(string name)
		{
			string fullPath;

			if (_mainFolder.EndsWith("/"))
				fullPath = _mainFolder+name;
			else
				fullPath = _mainFolder+"/"+name;

			return fullPath;
		}

		private string GetProperRemotePath(string name, string path)
		{
			string fullPath;

			if (path.EndsWith("/"))
				fullPath = path+name;
			else
				fullPath = path+"/"+name;

			return fullPath;
		}
		#endregion	

		#region Public Methods
		/// <summary>
		/// The file is counted in the total before Upload, which either starts it or queues it.
		/// </summary>
		public void UploadFile(FileInfo fi)
		{
			_dropBox.Total++;
			Upload(fi.FullName, GetProperRemotePath(fi.Name));
		}

		/// <summary>
		/// Files go before subfolders so each folder is requested before its contents; while busy,
		/// both queue in that same order. Synchronized, so a finished MKD waits until the whole
		/// folder is queued.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void UploadDirectory(DirectoryInfo di)
		{						
			FileInfo[] localFiles = di.GetFiles();				
			
			string remotePath = GetProperRemotePath(di.Name);
			CreateDir(remotePath);

			foreach(FileInfo fi in localFiles)
			{	
				_dropBox.Total++;
				Upload(fi.FullName, GetProperRemotePath(fi.Name, remotePath));			
			}
						
			//Then create the sub-directories in dropbox
			//and their respective contents.
			DirectoryInfo[] localDirectories = di.GetDirectories();		
				
			foreach(DirectoryInfo directory in localDirectories)				
				UploadSubDirectory(directory, remotePath);	
		}
		
		/// <summary>
		/// Same steps as UploadDirectory but under the parent's remote path; it runs inside
		/// UploadDirectory's lock. For "docs" holding a.txt and subfolder "img" with b.png under
		/// "/pub": the MKD of "/pub/docs" starts, then a.txt, the MKD of "/pub/docs/img" and b.png
		/// are queued in that order.
		/// </summary>
		private void UploadSubDirectory(DirectoryInfo di, string path)
		{				
			FileInfo[] localFiles = di.GetFiles();				
			
			string remotePath = GetProperRemotePath(di.Name, path);
			CreateDir(remotePath);
			
			foreach(FileInfo fi in localFiles)
			{
				_dropBox.Total++;
				Upload(fi.FullName, GetProperRemotePath(fi.Name, remotePath));			
			}
			
			//Then create the sub-directories in dropbox
			//and their respective contents.
			DirectoryInfo[] localDirectories = di.GetDirectories();		
			
			foreach(DirectoryInfo directory in localDirectories)				
				UploadSubDirectory(directory, remotePath);	
		}

		/// <summary>
		/// When idle, it records the file size for progress, then under _ftpSync waits for any
		/// previous put, sets the transfer type and asks the server for the remote length; a 550
		/// reply means there is no remote file and the offset is 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Upload(string localFile, string remoteName)
		{		
			if (_ftp == null)
				SetupFTP();		
		
			if (_uploading == true)
			{	
				UploadCreateDirInfo info = new UploadCreateDirInfo();
				info.directory = false;
				info.file = localFile;
				info.remoteName = remoteName;

				_uploads.Enqueue(info);
			}
			else
			{
				try
				{
					FileInfo fi = new FileInfo(localFile);
					
					_transferSize = fi.Length;
					
					//Create the resume dialog
					lock(_ftpSync)
					{
						_ftpReady.WaitOne();
						
						//Check the type of transfer
						SetTransferType(fi.Name);
	
						//Then get the remote offset
						try
						{
							_remoteOffset = _ftp.GetFileLength(remoteName);
						}
						catch(FtpException fe)
						{
							if (fe.Response != null && fe.Response.Code == 550)
							{
								_remoteOffset = 0;
							}
							
							else
								throw fe;							
						}
						
						if (_remoteOffset >= 0)
						{
							string[] tempFiles = remoteName.Split(new char[]{'/'});
                            string shortRemoteName = tempFiles[tempFiles.Length-1];			
					
							TangoDropBoxResumeDialog resumeDialog = new TangoDropBoxResumeDialog(shortRemoteName);										

							if (_alwaysTakeAction == "")
							{
								// Centres the dialog over _mainForm: a form at X 100 and 128 wide
								// with a dialog 328 wide gives x = 100 - (328 - 128) / 2 = 0.
								// MainForm must be set before the first upload.
								int x = this._mainForm.Location.X-(resumeDialog.Size.Width-_mainForm.Size.Width)/2;
								int y = this._mainForm.Location.Y-(resumeDialog.Size.Height-_mainForm.Size.Height)/2;
								resumeDialog.Location = new System.Drawing.Point(x,y);

								DialogResult resumeAction = resumeDialog.ShowDialog();
							
								// Yes keeps the remote offset to resume, No resets it to 0 to
								// overwrite, and Cancel ends the session without starting the put.
								switch(resumeAction)
								{				
									case DialogResult.Yes:
   										if (resumeDialog.AlwaysChecked)
   											_alwaysTakeAction = "resume";
   										break;
									case DialogResult.No:
								        _remoteOffset = 0;
								        if (resumeDialog.AlwaysChecked)
								            _alwaysTakeAction = "overwrite";
								        break;
									case DialogResult.Cancel:
										if (resumeDialog.AlwaysChecked)
											_alwaysTakeAction = "";

										resumeDialog.Close();
										SessionComplete();
										return;
								}
							}
						}

						// A stored "overwrite" forces a fresh upload even when the dialog was
						// skipped.
						if (_alwaysTakeAction == "overwrite")
							_remoteOffset = 0;
						
						// For a remote file of 5,000 bytes and a local file of 4,000, resuming is
						// impossible, so an error is shown and the next queued item is taken.
						if (_remoteOffset > fi.Length)
						{
							TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(null);
							errorDialog.TitleText = "Resume Error";
							errorDialog.LabelText = "Unable to resume transfer, the remote file is longer than local file.";
							errorDialog.ShowDialog();
							CheckUploadComplete();
							return;
						}
						else
						{	
							if (_remoteOffset <= fi.Length)
							{						
								// Sends the local file from _remoteOffset onward, writing at the
								// same remote offset; the event is reset right after, so the next
								// Upload or Cancel blocks until UploadCallback sets it again.
								_ftp.BeginPutFile(fi.FullName, remoteName, _remoteOffset, _remoteOffset, -1, new AsyncCallback(UploadCallback), null);	
								_ftpReady.Reset();			
							
								_dropBox.Current++;
								_uploading = true;							
							}
							else
							{
								_dropBox.Current++;
								_uploading = false;
								CheckUploadComplete();
							}
						}
					}
				}
				catch (FtpException fe)
				{
					MessageBox.Show(fe.Message);
					CheckUploadComplete();
				}
			}
		}

		/// <summary>
		/// Runs when the put ends. A lost or closed connection clears the flag and moves the queue
		/// on; an abort or a 550 ends the session and leaves the queue alone; a 451 and every other
		/// error show a dialog and then, like success, reach the shared tail that signals _ftpReady
		/// and takes the next queued item.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void UploadCallback(IAsyncResult asyncResult)
		{
			asyncResult.AsyncWaitHandle.WaitOne();

			try
			{
				_ftp.EndPutFile(asyncResult);				
			}
			catch(FtpException fe)
			{
				if ((fe.Status == FtpExceptionStatus.CannotConnect)  || (fe.Status == FtpExceptionStatus.ConnectionClosed) || (fe.Status == FtpExceptionStatus.ConnectionLost))
				{
					_uploading = false;
					_ftpReady.Set();					
					CheckUploadComplete();
					return;
				}										
				else if (fe.Status == FtpExceptionStatus.OperationAborted)
				{
					SessionComplete();
					_ftpReady.Set();
					return;
				}
				else if (fe.Status == FtpExceptionStatus.ErrorResponse)
				{
					if (fe.Response.Code == 550)
					{	
						TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(_dropBox);
						errorDialog.TitleText = "Folder Error!";
						errorDialog.LabelText = "The remote folder "+_account.Folder+" does not exist.  Please choose another folder.";
						errorDialog.ShowDialog();
						SessionComplete();
						_ftpReady.Set();
						return;
					}

					if (fe.Response.Code == 451)
					{							
						TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(_dropBox);
						errorDialog.TitleText = "Resume Error!";
						errorDialog.LabelText = "The remote server does not allow resumable transfers.  Please contact the system adminstrator of the remote server for more information.";
						errorDialog.ShowDialog();
						_uploading = false;
						_ftpReady.Set();
					}
					else
						ShowUploadError(fe.Message);
				}
				else
					ShowUploadError(fe.Message);
			}
			catch (IOException e)
			{
				ShowUploadError(e.Message);
			}
			catch (UnauthorizedAccessException e)
			{
				ShowUploadError(e.Message);
			}
			
			_ftpReady.Set();
			CheckUploadComplete();
		}

		/// <summary>
		/// Tells the user that a file did not go up; the next queued one still goes.
		/// </summary>
		private void ShowUploadError(string message)
		{
			TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(_dropBox);
			errorDialog.TitleText = "Upload Error!";
			errorDialog.LabelText = message;
			errorDialog.ShowDialog();
		}

		/// <summary>
		/// Takes one queued item and starts it; when the queue is empty it ends the session and
		/// plays the completion sound. An FtpException or InvalidOperationException from starting
		/// the item also ends the session.
		/// </summary>
		private void CheckUploadComplete()
		{
			try
			{			
				_uploading = false;
				
				if (_uploads.Count > 0)
				{					
					UploadCreateDirInfo info = (UploadCreateDirInfo)_uploads.Dequeue();
					
					if (info.directory)
						CreateDir(info.dirPath);
					else
						Upload(info.file, info.remoteName);
				}
				else
				{
					SessionComplete();				
					_dropBox.MainForm.Sounds.PlayUploadComplete();
				}
			}
			catch (FtpException)
			{
				SessionComplete();
			}
			catch (InvalidOperationException)
			{
				SessionComplete();
			}
		}

		/// <summary>
		/// Gives the remembered resume choice back to the box before dropping the client.
		/// </summary>
		private void SessionComplete()
		{		
			if (_ftp != null)
			{
				_ftp.Disconnect();
			}

			_dropBox.Progress = false;
			_dropBox.SetResume(_alwaysTakeAction);
			_ftp = null;
		}

		/// <summary>
		/// The flag is set before the MKD starts, so uploads requested meanwhile are queued behind
		/// it.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void CreateDir(string path)
		{
			if (_uploading == true)
			{					
				UploadCreateDirInfo info = new UploadCreateDirInfo();
				info.directory = true;
				info.dirPath = path;
				info.file = null;
				info.remoteName = "";

				_uploads.Enqueue(info);
			}
			else
			{
				_uploading = true;
				
				try
				{
					_ftp.BeginCreateDirectory(path, new AsyncCallback(EndCreateDir), null);				
				}
				catch
				{
					// The folder is not made; the queue goes on as after a failed MKD.
					CheckUploadComplete();
				}
			}
		}

		// Synchronized, as the queue and the flag are shared with the thread that queues.
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void EndCreateDir(IAsyncResult asyncResult)
		{
			asyncResult.AsyncWaitHandle.WaitOne();

			try
			{				
				// A failed MKD is ignored, so files queued for that folder are still tried.
				_ftp.EndCreateDirectory(asyncResult);			
			}
			catch (FtpException)
			{
			}

			try
			{
				_uploading = false;
				
				if (_uploads.Count > 0)
				{					
					UploadCreateDirInfo info = (UploadCreateDirInfo)_uploads.Dequeue();
					
					if (info.directory)
						CreateDir(info.dirPath);
					else
						Upload(info.file, info.remoteName);
				}
				else
				{
					_dropBox.MainForm.Sounds.PlayUploadComplete();
					SessionComplete();
				}
			}
			catch(FtpException)
			{				
				SessionComplete();
			}
			catch (InvalidOperationException)
			{
				SessionComplete();
			}
		}

		/// <summary>
		/// The queue is cleared first so the aborted transfer's callback finds nothing to continue;
		/// it then waits under _ftpSync for that callback to signal _ftpReady before dropping the
		/// client. _ftp must be non-null when this is called.
		/// </summary>
		public void Cancel()
		{					
			_uploads.Clear();
			
			_ftp.Abort();
			lock(_ftpSync)
			{
				_ftpReady.WaitOne();
				_ftp = null;	
			}

			_uploading = false;
		}

		#endregion

		#region Public Properties
		public TangoDropBoxAccount Account
		{
			get{return _account;}
			set{_account = value;}
		}

		public bool Transfering
		{
			get{return _uploading;}
		}

		/// <summary>
		/// Percent is (bytes sent + offset) / size, capped at 100: resuming at 600 of 1,000 with
		/// 200 more sent gives 80. A size of 0 leaves the percent unchanged.
		/// </summary>
		private void _ftp_TransferProgress(object sender, Rebex.Net.FtpTransferProgressEventArgs e)
		{
			if (e.State != FtpTransferState.None)
			{
				long size = _transferSize;

				if (size > 0)
				{
					decimal count = ((decimal)e.BytesTransfered+_remoteOffset)/size;

					if (count > 1)
					{
						count = 1;
					}

					_dropBox.Percent = (int)(count * 100);
				}
			}
		}

		private void SetTransferType(string fileName)
		{
			try
			{			
				// Any other TransferType value leaves the client's current type in place.
				switch(_dropBox.Account.TransferType)
				{
					case "Binary":
						_ftp.SetTransferType(Rebex.Net.FtpTransferType.Binary);
						break;
						
					case "Ascii":
						_ftp.SetTransferType(Rebex.Net.FtpTransferType.Ascii);
						break;

					case "Auto":
						_ftp.SetTransferType(GetCommonType(fileName));
						break;
				}
			}
			catch (FtpException fe)
			{
				TangoGenericErrorDialog errorDialog = new TangoGenericErrorDialog(_dropBox);
				errorDialog.TitleText = "Unknown Transfer Type Error!";
				errorDialog.LabelText = fe.Message;
				errorDialog.ShowDialog();
			}
		}
		
		/// <summary>
		/// ASCII only when the lower-cased extension is in the preferences list, otherwise binary.
		/// </summary>
		private Rebex.Net.FtpTransferType GetCommonType(string fileName)
		{
			string extension = GetExtension(fileName);
			Rebex.Net.FtpTransferType result = Rebex.Net.FtpTransferType.Binary;
										
			if (_dropBox.MainForm.PreferencesManager.Preferences.AsciiTypes.Contains(extension))
			{
				result = Rebex.Net.FtpTransferType.Ascii;
			}
			
			return result;
		}
		
		/// <summary>
		/// "Report.TXT" gives ".txt", "archive.tar.gz" gives ".gz", and a name with no dot yields
		/// the whole name, so "Makefile" gives ".makefile".
		/// </summary>
		private string GetExtension(string fileName)
		{
			string[] split = fileName.Split(new char[] {'.'});
			string extension = split[split.Length-1];
			
			return "."+extension.ToLower();
		}

		public bool Passive
		{
			// The getter reads the live client; the setter also writes the account, so the next
			// SetupFTP uses the new value.
			get{return _ftp.Passive;}
			set
			{
				if (_ftp != null)
					_ftp.Passive = value;

				_dropBox.Account.Passive = value;
			}
		}

		public Form MainForm
		{
			get{return _mainForm;}
			set{_mainForm = value;}
		}

		public string AlwaysTakeAction
		{
			get{return _alwaysTakeAction;}
			set{_alwaysTakeAction = value;}
		}

		#endregion
	}
}
