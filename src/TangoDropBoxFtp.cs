/*
 * Uploads local files and folder trees to an FTP server, one operation at a time. While the
 * _uploading flag is set, Upload and CreateDir push an UploadCreateDirInfo onto a queue; otherwise
 * they start an asynchronous put or make-directory. The completion callbacks clear the flag,
 * dequeue the next entry and call Upload or CreateDir again, and an empty queue ends the session.
 * A ManualResetEvent stays reset while a put runs, so the next Upload waits for the previous
 * callback; Cancel waits on it too. The remote base folder used to build paths is set only by
 * ConnectAndLogin.
 */
namespace Selnodor.TangoDropBox
{
	using System;
	using System.Collections;
	using System.Threading;
	using System.IO;
	using Rebex.Net;
	using Registration;
	using System.Windows.Forms;
	using System.Runtime.CompilerServices;

	public class TangoDropBoxFtp
	{
		public delegate void FormEvent();
		private Rebex.Net.Ftp _ftp;


		/// <summary>
		/// Class used to hold upload file and create directory info 
		/// together in one Queue
		/// </summary>
		public class UploadCreateDirInfo
		{
			public bool  directory;
			public string  file, remoteName, dirPath;
			public UploadCreateDirInfo()
			{
				this.directory = false;
				this.file = "";
				this.remoteName = "";
				this.dirPath = "";
			}
		}

		/// <summary>
		/// Pending uploads and folder creations in request order; one entry is started per
		/// completed operation.
		/// </summary>
		private System.Collections.Queue _uploads;
		private TangoDropBox _dropBox;
		private string _mainFolder;
		private long _transferSize;
		/// <summary>
		/// Starts signalled so the first Upload does not block; it is reset while a put runs and
		/// set again by UploadCallback.
		/// </summary>
		private System.Threading.ManualResetEvent _ftpReady;
		/// <summary>
		/// Lock shared by Upload and Cancel around waiting on _ftpReady and using or dropping the
		/// client.
		/// </summary>
		private object _ftpSync;
		/// <summary>
		/// True while a put or make-directory is in flight; new requests are queued instead of
		/// started.
		/// </summary>
		private bool _uploading;
		private TangoDropBoxAccount _account;
		/// <summary>
		/// Copied to the client only when SetupFTP creates it, so a change affects the next client,
		/// not the current one.
		/// </summary>
		private int _timeout = 30000;
		/// <summary>
		/// Bytes already on the server for the current file; used as the resume position and to
		/// offset the progress percentage.
		/// </summary>
		private long _remoteOffset;
		private System.Windows.Forms.Form _mainForm;
		private bool _connectAndLoggedIn;
		private bool _connectAndLoginSuccessful;

		public int Timeout
		{
			get
			{
				return _timeout;
			}
			set
			{
				_timeout = value;
			}
		}

		public TangoDropBoxFtp(TangoDropBox box)
		{
			this._uploads	= new System.Collections.Queue();
			_dropBox		= box;
			_ftpReady		= new System.Threading.ManualResetEvent(true);
			_ftpSync = new object();
		}

		private void SetupFTP()
		{
			// A fresh client per session; SessionComplete and Cancel set it to null, so the next
			// call lands here again.
			this._ftp				= new Rebex.Net.Ftp();
			
			this._ftp.TransferProgress += new Rebex.Net.FtpTransferProgressEventHandler(_ftp_TransferProgress);
			this._ftp.AbortTimeout	= 1500;
			this._ftp.Timeout		= _timeout;
			this._ftp.Passive		= _dropBox.Account.Passive;
			
			// Proxy settings are read from preferences only at setup time, so later edits need a
			// new client.
			this._ftp.Proxy			= _dropBox.MainForm.ProxyManager.TangoProxyToRebexProxy();

			_connectAndLoginSuccessful = false;
			_connectAndLoggedIn		= false;
		}

		public bool Connect()
		{
			if(_ftp == null)
				SetupFTP();

			// Any state other than disconnected counts as already connected, so login is not
			// repeated.
			if(_ftp.State != Rebex.Net.FtpState.Disconnected)
				return true;

			return ConnectAndLogin();
		}

		
		/// <summary>
		/// Returns false when no account is set; every other failure shows a message and calls
		/// SessionComplete before returning false.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)] 
		private bool ConnectAndLogin()
		{
			try{
				if(_account == null)
					return false; 
				try{
					// TLS settings are used only in this branch; otherwise the account's Secure
					// flag is ignored and a plain connection is made.
					if(Registrar.IsPro ||TangoConstants.IS_AGILE){
						if(!_account.Secure){
							_ftp.Connect(_account.Address, Convert.ToInt32(_account.Port));
						}
						else{
							TlsParameters sslParameters = new TlsParameters();

							if(_account.Cipher == "Secure Only")
								sslParameters.AllowedSuites				= (Rebex.Net.TlsCipherSuite)15001156;
							else
								sslParameters.AllowedSuites				= Rebex.Net.TlsCipherSuite.All;

							// Unknown protocol strings fall back to Any, the same as Both.
							if (_account.Protocol == "Both")
								sslParameters.Version					= Rebex.Net.TlsVersion.Any;
							else if (_account.Protocol == "TLS")
								sslParameters.Version					= Rebex.Net.TlsVersion.TLS10;
							else if (_account.Protocol == "SSL")
								sslParameters.Version					= Rebex.Net.TlsVersion.SSL30;
							else
								sslParameters.Version					= Rebex.Net.TlsVersion.Any;
							sslParameters.CommonName				= _account.Address;
							sslParameters.CertificateRequestHandler =  Rebex.Net.CertificateRequestHandler.StoreSearch;
							sslParameters.CertificateVerifier		= new CustomSecureCertificateVerifier();
							
							// Any Security value other than Implicit uses explicit TLS.
							if(_account.Security == "Implicit")
								_ftp.Connect(_account.Address, Convert.ToInt32(_account.Port), sslParameters, Rebex.Net.FtpSecurity.Implicit);
							else
								_ftp.Connect(_account.Address, Convert.ToInt32(_account.Port), sslParameters, Rebex.Net.FtpSecurity.Explicit);
						}
					}
					else
						_ftp.Connect(_account.Address, Convert.ToInt32(_account.Port));
				}
				catch(Rebex.Net.FtpException e)
				{
					TangoGenericErrorDialog dialog = new TangoGenericErrorDialog(_dropBox);
					dialog.TitleText = "Connect Error!";
					dialog.LabelText = e.Message;
					dialog.ShowDialog();
					this.SessionComplete();
					return false;
				}
				
				string pword;

				// Without a saved password the user is prompted, and cancelling the prompt ends
				// the session before any login attempt.
				if(!_account.SavePassword)
				{
					TangoPasswordEnterDialog pwordDialog = new TangoPasswordEnterDialog(_dropBox);
					
					if(pwordDialog.ShowDialog() == DialogResult.OK)
						pword = pwordDialog.Password;
					else
					{
						SessionComplete();
						return false;
					}
				}
				else
				{
					pword = _account.Password;
				}

				try{
					_ftp.Login(_account.Username, pword);
				}
				catch(Rebex.Net.FtpException e)
				{
					TangoGenericErrorDialog dialog = new TangoGenericErrorDialog(_dropBox);
					dialog.TitleText = "Login Error!";
					dialog.LabelText = e.Message;			
					dialog.ShowDialog();
					SessionComplete();
					return false;
				}

				// If the user doesn't specify a folder, then
				// just use home of the user.
				try{
					string remoteFolder = _account.Folder;
					// A null or empty folder becomes '.', which keeps the login directory.
					if(remoteFolder == null || remoteFolder.Length == 0)
						remoteFolder = ".";
					
					_ftp.ChangeDirectory(remoteFolder);
				}
				catch(Rebex.Net.FtpException e)
				{
					// Only a 550 reply gets the folder dialog; any other error is rethrown to the
					// outer handler, which shows its message and ends the session.
					if(e.Status == Rebex.Net.FtpExceptionStatus.InvalidResponse)
					{
						if(e.Response.Code == 550)
						{
							TangoGenericErrorDialog dialog2 = new TangoGenericErrorDialog(_dropBox);
							dialog2.TitleText = "Folder Error!";
							dialog2.LabelText = "The remote folder " + _account.Folder + " does not exist.  Please choose another folder.";
							dialog2.ShowDialog();
							SessionComplete();
							return false;
						}
					}
					throw;
				}
				// The server's current directory becomes the base for the remote paths built
				// later.
				_mainFolder = _ftp.GetCurrentDirectory();
			}
			catch(Rebex.Net.FtpException e)
			{
				System.Windows.Forms.MessageBox.Show(e.Message);
				SessionComplete();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Joins the base folder and a name, adding a slash only when needed: base '/home/u' with
		/// 'a.txt' gives '/home/u/a.txt', and base '/' gives '/a.txt'.
		/// </summary>
		private string GetProperRemotePath(string name)
		{
			string newRemoteName;

			if(this._mainFolder.EndsWith("/"))
				newRemoteName = this._mainFolder + name;
			else
				newRemoteName = this._mainFolder + "/" + name;

			return newRemoteName;
		}
		/// <summary>
		/// Same join, but against an explicit parent path; used for the contents of nested folders.
		/// </summary>
		private string GetProperRemotePath(string name, string path)
		{
			string newRemoteName;

			if(path.EndsWith("/"))
				newRemoteName = path + name;
			else
				newRemoteName = path + "/" + name;

			return newRemoteName;
		}
		/// <summary>
		/// Counts the file toward the drop box total before it is started or queued.
		/// </summary>
		public void UploadFile(FileInfo fi)
		{
			_dropBox.Total++;
			this.Upload(fi.FullName, this.GetProperRemotePath(fi.Name));
		}

		// Synchronized, so a finished MKD waits until the whole folder is queued.
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void UploadDirectory(DirectoryInfo di)
		{
			FileInfo[] fInfos		= di.GetFiles();
			string newRemoteDir		= this.GetProperRemotePath(di.Name);
			// CreateDir sets _uploading when it starts, so every Upload below is queued behind the
			// make-directory instead of starting.
			this.CreateDir(newRemoteDir);

			// copy all files in the folder up
			foreach(FileInfo f in fInfos)
			{
				this._dropBox.Total++;
				this.Upload(f.FullName, this.GetProperRemotePath(f.Name, newRemoteDir));
			}

			// upload all of the sub folders
			DirectoryInfo[] subDirs = di.GetDirectories();

			// Subfolders are walked after this folder's files, depth first, so each folder's
			// creation is queued before its contents.
			foreach(DirectoryInfo d in subDirs)
			{
				this.UploadSubDirectory(d, newRemoteDir);
			}
		}

		/// <summary>
		/// Same as UploadDirectory, but relative to a parent remote path.
		/// </summary>
		private void UploadSubDirectory(DirectoryInfo di, string path)
		{
			FileInfo[] fInfos		= di.GetFiles();
			string newRemoteDir		= this.GetProperRemotePath(di.Name, path);
			this.CreateDir(newRemoteDir);
			
			// copy all files in the folder up
			foreach(FileInfo f in fInfos)
			{
				_dropBox.Total++;
				this.Upload(f.FullName, this.GetProperRemotePath(f.Name, newRemoteDir));
			}
			
			// upload all of the sub folders
			DirectoryInfo[] subDirs = di.GetDirectories();
			
			foreach(DirectoryInfo d in subDirs)
				this.UploadSubDirectory(d, newRemoteDir);
		}
		
		/// <summary>
		/// Starts one file transfer, or queues it while another operation runs. On start it waits
		/// for _ftpReady, probes the remote size to choose between resume and overwrite, and begins
		/// an asynchronous put whose callback continues the queue.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Upload(string localFile, string remoteName)
		{
			if(_ftp == null)
				SetupFTP();

			if(this._uploading)
			{

				UploadCreateDirInfo uploadInfo = new UploadCreateDirInfo();
				uploadInfo.directory = false;
				uploadInfo.file = localFile;
				uploadInfo.remoteName = remoteName;
				
				_uploads.Enqueue(uploadInfo);
				return;
			}
			
			try
			{
				FileInfo fi = new FileInfo(localFile);
				// The local size at start; the progress handler divides by it.
				_transferSize = fi.Length;
				lock(_ftpSync)
				{
					_ftpReady.WaitOne();
			
					this.SetTransferType(fi.Name);
					try{
						// A 550 reply means there is no remote file, so the offset is 0; any other
						// error goes to the outer catch, which reports it and moves on.
						this._remoteOffset = this._ftp.GetFileLength(remoteName);
					}
					catch(Rebex.Net.FtpException e)
					{
						if(e.Response == null || e.Response.Code != 550)
							throw e;
						this._remoteOffset = 0;
					}

					if(_remoteOffset > 0)
					{
						
						string[] names = remoteName.Split('/');
						string rFileName = names[names.Length -1];
						TangoDropBoxResumeDialog dia = new TangoDropBoxResumeDialog(rFileName);
						// The dialog is shown only when no choice has been remembered; a
						// remembered 'resume' keeps the offset without asking.
						if(_alwaysTakeAction == "")
						{						
							// Do center on main form
							int x = _mainForm.Location.X - (dia.Size.Width  - _mainForm.Size.Width) / 2;	
							// Centers the dialog on the main form: a form at (100, 100) sized
							// 400x300 and a 200x100 dialog give x = 100 - (200 - 400) / 2 = 200
							// and y = 100 - (100 - 300) / 2 = 200.
							int y = _mainForm.Location.Y - (dia.Size.Height - _mainForm.Size.Height) / 2;
							dia.Location = new System.Drawing.Point(x, y);

							
							DialogResult result = dia.ShowDialog();
							switch(result)
							{
								case DialogResult.Yes:
									if(dia.AlwaysChecked)
										this._alwaysTakeAction = "resume";
									break;
								case DialogResult.No:
									this._remoteOffset = 0;
									if(dia.AlwaysChecked)
										this._alwaysTakeAction = "overwrite";
									break;
								// Cancel drops this file and ends the session without starting
								// further queued entries.
								case DialogResult.Cancel:
									if(dia.AlwaysChecked)
										this._alwaysTakeAction = "";
									dia.Close();
									SessionComplete();
									return;
							}
						}
					}

					// A remembered 'overwrite' forces a full upload even when no dialog was shown.
					if(this._alwaysTakeAction == "overwrite")
					{
						this._remoteOffset = 0;
					}
					
					// the remote file must not be bigger than the local file
					if(_remoteOffset > fi.Length)
					{
						TangoGenericErrorDialog dialog = new TangoGenericErrorDialog(null);
						dialog.TitleText = "Resume Error";
						dialog.LabelText = "Unable to resume transfer, the remote file is bigger than local file.";
						dialog.ShowDialog();
						CheckUploadComplete();
						return;
					}
					
					// Example: a remote file of 400 bytes and a local one of 1000 start the put at
					// byte 400 of both and send the rest; equal sizes, including a zero-length
					// local file, count as done with no transfer.
					if(_remoteOffset < fi.Length)
					{
						this._ftp.BeginPutFile(fi.FullName, remoteName, _remoteOffset, _remoteOffset, -1, new AsyncCallback(UploadCallback), null);
						// Reset after starting, so the next Upload blocks in WaitOne until
						// UploadCallback sets the event.
						this._ftpReady.Reset();
						this._dropBox.Current++;
						this._uploading = true;
					}
					else
					{
						_dropBox.Current++;
						this._uploading = false;
						this.CheckUploadComplete();
					}
					
				}	
			}
			catch(Rebex.Net.FtpException e)
			{
				MessageBox.Show(e.Message);
				this.CheckUploadComplete();
			}
		}

		/// <summary>
		/// Runs when the put completes. It classifies the outcome and shows a dialog for reported
		/// errors; except on session-ending paths it sets _ftpReady and moves to the next queued
		/// item.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void UploadCallback(System.IAsyncResult asyncResult)
		{
			asyncResult.AsyncWaitHandle.WaitOne();
			try
			{
				this._ftp.EndPutFile(asyncResult);
			}
			catch(Rebex.Net.FtpException e)
			{
				// A premature end or a cancellation is treated as a finished file, and the queue
				// continues.
				if(	e.Status == Rebex.Net.FtpExceptionStatus.EndOfFilePremature ||
					e.Status == Rebex.Net.FtpExceptionStatus.FileClosedPremature||
					e.Status == Rebex.Net.FtpExceptionStatus.Canceled)
				{
					this._uploading = false;
					this._ftpReady.Set();
					this.CheckUploadComplete();
					return;
				}
				else if(e.Status == Rebex.Net.FtpExceptionStatus.TransferFailed)
				{
					// A failed transfer ends the whole session instead of continuing with the
					// queue.
					this.SessionComplete();
					this._ftpReady.Set();
					return;
				}
				else if(e.Status == Rebex.Net.FtpExceptionStatus.InvalidResponse)
				{
					if(e.Response.Code == 550)
					{
						TangoGenericErrorDialog dialog = new TangoGenericErrorDialog(_dropBox);
						dialog.TitleText = "Folder Error!";
						dialog.LabelText = "The remote folder " + _account.Folder + " does not exist.  Please choose another folder.";
						dialog.ShowDialog();
						SessionComplete();
						this._ftpReady.Set();
						return;
					}
					
					// After the 451 dialog, control falls through to the common ending below, so
					// the queue still continues.
					if(e.Response.Code == 451)
					{
						TangoGenericErrorDialog dialog = new TangoGenericErrorDialog(_dropBox);
						dialog.TitleText = "Resume Error!";
						dialog.LabelText = "The remote server does not allow resumable transfers.  Please contact the system adminstrator of the remote server for more information.";
						dialog.ShowDialog();
						this._uploading = false;
						this._ftpReady.Set();
					}
					else
						this.ShowUploadError(e.Message);
				}
				else
					this.ShowUploadError(e.Message);
			}
			catch(System.IO.IOException e)
			{
				this.ShowUploadError(e.Message);
			}
			catch(System.UnauthorizedAccessException e)
			{
				this.ShowUploadError(e.Message);
			}
			// Reached after a successful put and after any error not handled by an early return.
			this._ftpReady.Set();
			this.CheckUploadComplete();
		}

		/// <summary>
		/// Tells the user that a file did not go up; the next queued one still goes.
		/// </summary>
		private void ShowUploadError(string message)
		{
			TangoGenericErrorDialog dialog = new TangoGenericErrorDialog(_dropBox);
			dialog.TitleText = "Upload Error!";
			dialog.LabelText = message;
			dialog.ShowDialog();
		}


		/// <summary>
		/// Checks if the upload finished, figures out if all files
		/// have been uploaded and controls the proper
		/// ending of the session.
		/// </summary>
		private void CheckUploadComplete()
		{
			try{

				// Cleared first so the dequeued Upload or CreateDir starts at once instead of
				// queuing itself again.
				_uploading = false;

				// Only one entry is started here; its completion comes back to this method or to
				// EndCreateDir for the next.
				if(_uploads.Count > 0)
				{
					UploadCreateDirInfo cdi = (UploadCreateDirInfo)_uploads.Dequeue();
					
					if(cdi.directory)
						this.CreateDir(cdi.dirPath);
					else
						this.Upload(cdi.file, cdi.remoteName);
				}
				else
				{
					this.SessionComplete();
					_dropBox.MainForm.Sounds.PlayUploadComplete();
				}
			}
			catch(Rebex.Net.FtpException)
			{
				// A failure while starting the next entry ends the session, and the rest of the
				// queue stays.
				SessionComplete();
			}
			catch(System.InvalidOperationException)
			{
				SessionComplete();
			}
		}

		/// <summary>
		/// Disconnects from the FTP server and lets the TangoDropBox know
		/// the current session is done.
		/// </summary>
		private void SessionComplete()
		{
			// Dropping the client makes the next Upload or Connect build a new one through
			// SetupFTP; the remembered resume choice is handed back to the drop box.
			if(_ftp != null)
				_ftp.Disconnect();
			_ftp = null;
			_dropBox.Progress = false;
			_dropBox.SetResume(this._alwaysTakeAction);
		}

		[MethodImpl(MethodImplOptions.Synchronized)] 
		public void CreateDir(string path)
		{
			// Queued like a file when busy, so folder creation keeps its place among the requests.
			if(_uploading)
			{
				UploadCreateDirInfo uploadInfo = new UploadCreateDirInfo();
				uploadInfo.directory = true;
				uploadInfo.dirPath = path;
				uploadInfo.file = null;
				uploadInfo.remoteName = "";
				
				_uploads.Enqueue(uploadInfo);
				return;
			}

			_uploading = true;
			try{
				// EndCreateDir is the completion callback and continues the queue.
				_ftp.BeginCreateDirectory(path, new AsyncCallback(this.EndCreateDir), null);
			}catch{
				// The folder is not made; the queue goes on as after a failed MKD.
				this.CheckUploadComplete();
			}
		}

		// Synchronized, as the queue and the flag are shared with the thread that queues.
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void EndCreateDir(IAsyncResult asyncResult)
		{
			asyncResult.AsyncWaitHandle.WaitOne();
			
			try {
				// Any FTP error from the make-directory, for example when the folder already
				// exists, is ignored and the queue continues.
				this._ftp.EndCreateDirectory(asyncResult);
			}
			catch(Rebex.Net.FtpException) {}
			try{
				this._uploading = false;

				if(_uploads.Count > 0)
				{
					UploadCreateDirInfo cdi = (UploadCreateDirInfo)_uploads.Dequeue();
					
					if(cdi.directory)
						this.CreateDir(cdi.dirPath);
					else
						this.Upload(cdi.file, cdi.remoteName);
				}
				else
				{
					_dropBox.MainForm.Sounds.PlayUploadComplete();
					this.SessionComplete();
				}
			}
			catch(Rebex.Net.FtpException)
			{
				SessionComplete();
			}
			catch(System.InvalidOperationException)
			{
				SessionComplete();
			}
			

		}

		/// <summary>
		/// Clears the queue first so completion handlers find nothing more to start, aborts the
		/// running transfer, then waits under the Upload lock until _ftpReady is set before
		/// dropping the client.
		/// </summary>
		public void Cancel()
		{
			this._uploads.Clear();
			this._ftp.Abort();
			lock(_ftpSync)
			{
			_ftpReady.WaitOne();
			
			_ftp = null;
			}
			
			this._uploading = false;
		}

		public TangoDropBoxAccount Account
		{
			set { this._account = value; }
			get { return this._account; }
		}

		public bool Transfering
		{
			get { return _uploading; }
		}

		private void _ftp_TransferProgress(object sender, Rebex.Net.FtpTransferProgressEventArgs e)
		{
			if(e.State != Rebex.Net.FtpTransferState.None)
			{
				long fileSize = this._transferSize;
				// A zero size is skipped, which also avoids dividing by zero.
				if(fileSize > 0)
				{
					// Progress counts bytes already on the server: a size of 1000, an offset of
					// 400 and 300 bytes sent give 70 percent; the fraction is capped at 1.
					decimal fraction = ((decimal)e.BytesTransfered + this._remoteOffset) / fileSize;
					if(fraction > 1)
						fraction = 1;
					
					_dropBox.Percent = (int)(fraction * 100);
				}
			}
		}

		private void SetTransferType(string fileName)
		{
			try
			{
				// Any other setting leaves the client's current transfer type unchanged.
				switch(_dropBox.Account.TransferType)
				{
					case "Binary":
						this._ftp.TransferType = Rebex.Net.FtpTransferType.Binary;
						break;
					case "Ascii":
						this._ftp.TransferType = Rebex.Net.FtpTransferType.Ascii;
						break;
					case "Auto":
						this._ftp.TransferType = this.GetCommonType(fileName);
						break;
				}
			}
			catch(Rebex.Net.FtpException e)
			{
				TangoGenericErrorDialog dialog = new TangoGenericErrorDialog(_dropBox);
				dialog.TitleText = "Unknown Transfer Type Error!";
				dialog.LabelText = e.Message;
				dialog.ShowDialog();
				return;
			}
		}

		private Rebex.Net.FtpTransferType GetCommonType(string fileName)
		{
			string ext = this.GetExtension(fileName);

			Rebex.Net.FtpTransferType type = Rebex.Net.FtpTransferType.Binary;

			// Extensions in the ASCII preference list switch to ASCII; everything else is sent as
			// binary.
			if(this._dropBox.MainForm.PreferencesManager.Preferences.AsciiTypes.Contains(ext))
				type = Rebex.Net.FtpTransferType.Ascii;

			return type;
		}

		/// <summary>
		/// Returns the text after the last dot, lowercased, with a leading dot: 'Notes.TXT' gives
		/// '.txt', 'a.tar.gz' gives '.gz', and a name with no dot, such as 'README', gives
		/// '.readme'.
		/// </summary>
		private string GetExtension(string fileName)
		{
			string[] parts = fileName.Split('.');
			string extension = parts[parts.Length - 1];
			

			return "." + extension.ToLower();
		}

		/// <summary>
		/// The setter updates the live client if there is one and always stores the choice on the
		/// account, which SetupFTP reads for later clients.
		/// </summary>
		public bool Passive
		{
			set
			{
				if(this._ftp != null)
					this._ftp.Passive = value;
				this._dropBox.Account.Passive = value;
			}
			get
			{
				return this._ftp.Passive;
			}
		}

		public System.Windows.Forms.Form MainForm
		{
			set { this._mainForm = value; }
			get { return this._mainForm; }
		}

		/// <summary>
		/// The remembered resume choice: empty to ask, otherwise 'resume' or 'overwrite'.
		/// </summary>
		private string _alwaysTakeAction = "";
		public string AlwaysTakeAction
		{
			set { this._alwaysTakeAction = value; }
			get { return this._alwaysTakeAction; }
		}

		private void _ftp_TlsDebug(object sender, FtpTlsDebugEventArgs e)
		{
			Console.Write(e.Connection + " connection ");
			Console.Write(e.Type);
			Rebex.Net.Ftp ftps = (Rebex.Net.Ftp)sender;
			Console.Write(e.Connection + " connection ");
			Console.WriteLine("was secured using {0}.", ftps.TlsSocket.Cipher.Protocol);
			Console.Write(e.Connection + " connection ");
			Console.WriteLine("is using cipher {0}.", ftps.TlsSocket.Cipher);
		}

		private void _ftp_CommandSent(object sender, FtpCommandSentEventArgs e)
		{
			System.Windows.Forms.MessageBox.Show(e.Command);
		}
		private void _ftp_ResponseRead(object sender, FtpResponseReadEventArgs e)
		{
			System.Windows.Forms.MessageBox.Show(e.Response);
		}
	}

}
