// Stand-in for the Rebex FTP library (namespace Rebex.Net), which can't be had here: the members
// the program calls, handing the work on to the FluentFTP package. Errors the server answers
// become FtpException with the server's code; socket failures are ConnectFailure or
// TransferFailed; an aborted upload is Canceled.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Security.Authentication;
using FluentFTP;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	public enum FtpState { Disconnected, Ready }
	public enum FtpSecurity { Explicit, Implicit }
	public enum FtpTransferType { Binary, Ascii }
	public enum FtpTransferState { None, Uploading }
	public enum FtpExceptionStatus { InvalidResponse, ConnectFailure, EndOfFilePremature, FileClosedPremature, Canceled, TransferFailed }
	public enum FtpProxyType { None, Socks4, Socks4a, Socks5, HttpConnect, FtpSite, FtpUser, FtpOpen }
	public enum TlsVersion { Any, SSL30, TLS10 }
	public enum TlsCertificateAcceptance { Accept, Expired, Revoked, UnknownAuthority, Other, Bad }
	/// <summary>Cipher suite flags; kept on TlsParameters, the TLS stack of Mono chooses the suite.</summary>
	public enum TlsCipherSuite : long { All = 0x7fffffff }

	public delegate void FtpTransferProgressEventHandler(object sender, FtpTransferProgressEventArgs e);

	public class FtpResponse
	{
		private int code;

		public FtpResponse(int code)
		{
			this.code = code;
		}

		public int Code { get { return code; } }
	}

	public class FtpException : Exception
	{
		private FtpExceptionStatus status;
		private FtpResponse response;

		public FtpException(string message, FtpExceptionStatus status, FtpResponse response, Exception inner) : base(message, inner)
		{
			this.status = status;
			this.response = response;
		}

		public FtpExceptionStatus Status { get { return status; } }
		/// <summary>The server's answer; code 0 when the server gave none.</summary>
		public FtpResponse Response { get { return response; } }
	}

	public class FtpTransferProgressEventArgs : EventArgs
	{
		private FtpTransferState state;
		private long bytesTransfered;

		public FtpTransferProgressEventArgs(FtpTransferState state, long bytesTransfered)
		{
			this.state = state;
			this.bytesTransfered = bytesTransfered;
		}

		public FtpTransferState State { get { return state; } }
		public long BytesTransfered { get { return bytesTransfered; } }
	}

	/// <summary>
	/// Nothing in this stub creates these event args or raises an event with them, so their
	/// properties stay null; Rebex's Ftp raises CommandSent and ResponseRead carrying the command
	/// sent and the response read.
	/// </summary>
	public class FtpTlsDebugEventArgs : EventArgs
	{
		public string Connection { get; private set; }
		public string Type { get; private set; }
	}

	public class FtpCommandSentEventArgs : EventArgs
	{
		public string Command { get; private set; }
	}

	public class FtpResponseReadEventArgs : EventArgs
	{
		public string Response { get; private set; }
	}

	public class FtpProxy
	{
		public string Host { get; set; }
		public int Port { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public FtpProxyType ProxyType { get; set; }
	}

	public class FtpItem
	{
		private FtpListItem item;

		public FtpItem(FtpListItem item)
		{
			this.item = item;
		}

		public string Name { get { return item.Name; } }
		public bool IsDirectory { get { return item.Type == FtpObjectType.Directory; } }
		public DateTime Modified { get { return item.Modified; } }
	}

	/// <summary>
	/// Only foreach works on this list; Rebex's FtpList also offers Count and an indexer.
	/// </summary>
	public class FtpList : IEnumerable
	{
		private ArrayList items = new ArrayList();

		public FtpList(FtpListItem[] listing)
		{
			foreach(FtpListItem item in listing)
				items.Add(new FtpItem(item));
		}

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	/// <summary>Client certificate lookup; the program only names StoreSearch, no client certificate is sent.</summary>
	public class CertificateRequestHandler
	{
		public static readonly CertificateRequestHandler StoreSearch = new CertificateRequestHandler();
	}

	public interface ICertificateVerifier
	{
		TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain);
	}

	public class TlsParameters
	{
		public TlsParameters()
		{
			AllowedSuites = TlsCipherSuite.All;
			Version = TlsVersion.Any;
		}

		public TlsCipherSuite AllowedSuites { get; set; }
		public TlsVersion Version { get; set; }
		public string CommonName { get; set; }
		public CertificateRequestHandler CertificateRequestHandler { get; set; }
		public ICertificateVerifier CertificateVerifier { get; set; }
	}

	public class TlsCipher
	{
		private string protocol, suite;

		public TlsCipher(string protocol, string suite)
		{
			this.protocol = protocol;
			this.suite = suite;
		}

		public string Protocol { get { return protocol; } }
		public override string ToString() { return suite; }
	}

	public class TlsSocket
	{
		private FtpClient client;

		public TlsSocket(FtpClient client)
		{
			this.client = client;
		}

		public TlsCipher Cipher
		{
			get { return new TlsCipher(client.SslProtocol.ToString(), client.SslCipherSuite.ToString()); }
		}
	}

	public class Ftp
	{
		private FtpClient client;
		private bool transferring;
		private volatile bool aborted;

		public event FtpTransferProgressEventHandler TransferProgress;

		public Ftp()
		{
			Timeout = 60000;
			Passive = true;
		}

		public int AbortTimeout { get; set; }
		/// <summary>Milliseconds; -1 waits for ever.</summary>
		public int Timeout { get; set; }
		public bool Passive { get; set; }
		public FtpProxy Proxy { get; set; }
		public FtpTransferType TransferType { get; set; }

		public FtpState State
		{
			get { return client != null && client.IsConnected ? FtpState.Ready : FtpState.Disconnected; }
		}

		public TlsSocket TlsSocket
		{
			get { return client == null ? null : new TlsSocket(client); }
		}

		public void Connect(string host)
		{
			Connect(host, 21);
		}

		public void Connect(string host, int port)
		{
			Connect(host, port, null, FtpSecurity.Explicit);
		}

		public void Connect(string host, int port, TlsParameters parameters, FtpSecurity security)
		{
			client = NewClient(host, port);
			int wait = Timeout < 0 ? int.MaxValue : Timeout;
			client.Config.ConnectTimeout = wait;
			client.Config.ReadTimeout = wait;
			client.Config.DataConnectionConnectTimeout = wait;
			client.Config.DataConnectionReadTimeout = wait;
			client.Config.DataConnectionType = Passive ? FtpDataConnectionType.PASV : FtpDataConnectionType.PORT;
			// Paths go to the server as given, "..", the parent folder, too.
			client.Config.SanitizeTraversal = false;
			// Login comes with Login(); without credentials FluentFTP connects only.
			client.Credentials = null;
			if(parameters != null)
			{
				client.Config.EncryptionMode = security == FtpSecurity.Implicit ? FtpEncryptionMode.Implicit : FtpEncryptionMode.Explicit;
				// Only SSL30 changes anything here; Any and TLS10 both allow TLS 1.0, 1.1 and 1.2,
				// whereas in Rebex TLS10 stands for TLS 1.0 alone.
				if(parameters.Version == TlsVersion.SSL30)
					client.Config.SslProtocols = SslProtocols.Ssl3;
				else
					client.Config.SslProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12;
				client.ValidateCertificate += delegate(FluentFTP.Client.BaseClient.BaseFtpClient c, FtpSslValidationEventArgs e)
				{
					if(parameters.CertificateVerifier == null)
					{
						e.Accept = e.PolicyErrors == System.Net.Security.SslPolicyErrors.None;
						return;
					}
					CertificateChain chain = new CertificateChain(e.Certificate, e.Chain);
					e.Accept = parameters.CertificateVerifier.Verify(new TlsSocket(client), parameters.CommonName, chain) == TlsCertificateAcceptance.Accept;
				};
			}
			Run(delegate
			{
				try
				{
					client.Connect();
				}
				catch(FluentFTP.Exceptions.FtpCommandException e)
				{
					// Without credentials FluentFTP still asks for the working folder at the end;
					// a server that wants the login first answers 530, and the connection stands.
					if(e.CompletionCode != "530" || !client.IsConnected)
						throw;
				}
			}, FtpExceptionStatus.ConnectFailure);
		}

		private FtpClient NewClient(string host, int port)
		{
			if(Proxy == null || Proxy.ProxyType == FtpProxyType.None)
				return new FtpClient(host, port);
			FtpProxyProfile profile = new FtpProxyProfile();
			profile.ProxyHost = Proxy.Host;
			profile.ProxyPort = Proxy.Port;
			if(!String.IsNullOrEmpty(Proxy.UserName))
				profile.ProxyCredentials = new NetworkCredential(Proxy.UserName, Proxy.Password);
			profile.FtpHost = host;
			profile.FtpPort = port;
			switch(Proxy.ProxyType)
			{
				case FtpProxyType.Socks4:
					return new FluentFTP.Proxy.SyncProxy.FtpClientSocks4Proxy(profile);
				case FtpProxyType.Socks4a:
					return new FluentFTP.Proxy.SyncProxy.FtpClientSocks4aProxy(profile);
				case FtpProxyType.Socks5:
					return new FluentFTP.Proxy.SyncProxy.FtpClientSocks5Proxy(profile);
				case FtpProxyType.HttpConnect:
					return new FluentFTP.Proxy.SyncProxy.FtpClientHttp11Proxy(profile);
				case FtpProxyType.FtpUser:
					return new FluentFTP.Proxy.SyncProxy.FtpClientUserAtHostProxy(profile);
				default:
					throw new FtpException("Proxy type " + Proxy.ProxyType + " is not supported.", FtpExceptionStatus.ConnectFailure, new FtpResponse(0), null);
			}
		}

		public void Login(string userName, string password)
		{
			client.Credentials = new NetworkCredential(userName, password);
			// FluentFTP's own login step (a proxy client overrides it) is not public.
			MethodInfo authenticate = typeof(FtpClient).GetMethod("Authenticate", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
				null, new Type[] { typeof(string), typeof(string), typeof(string) }, null);
			Run(delegate
			{
				try
				{
					authenticate.Invoke(client, new object[] { userName, password, "" });
				}
				catch(TargetInvocationException e)
				{
					throw e.InnerException;
				}
			}, FtpExceptionStatus.ConnectFailure);
		}

		public void ChangeDirectory(string path)
		{
			Run(delegate { client.SetWorkingDirectory(path); }, FtpExceptionStatus.TransferFailed);
		}

		public string GetCurrentDirectory()
		{
			string path = null;
			Run(delegate { path = client.GetWorkingDirectory(); }, FtpExceptionStatus.TransferFailed);
			return path;
		}

		public long GetFileLength(string remotePath)
		{
			// FluentFTP asks SIZE in binary mode, as servers want; -1 when the server refused it.
			long length = -1;
			Run(delegate { length = client.GetFileSize(remotePath, -1); }, FtpExceptionStatus.TransferFailed);
			if(length < 0)
				throw ReplyException(client.LastReply);
			return length;
		}

		public void CreateDirectory(string path)
		{
			Command("MKD " + path);
		}

		public void RemoveDirectory(string path)
		{
			Command("RMD " + path);
		}

		public FtpList GetList()
		{
			FtpList list = null;
			Run(delegate { list = new FtpList(client.GetListing()); }, FtpExceptionStatus.TransferFailed);
			return list;
		}

		private delegate void PutFileCall(string localPath, string remotePath, long remoteOffset, long localOffset, long length);
		private delegate void CreateDirectoryCall(string path);

		public IAsyncResult BeginPutFile(string localPath, string remotePath, long remoteOffset, long localOffset, long length, AsyncCallback callback, object state)
		{
			transferring = true;
			aborted = false;
			return new PutFileCall(PutFile).BeginInvoke(localPath, remotePath, remoteOffset, localOffset, length, callback, state);
		}

		public void EndPutFile(IAsyncResult asyncResult)
		{
			((PutFileCall)((AsyncResult)asyncResult).AsyncDelegate).EndInvoke(asyncResult);
		}

		public IAsyncResult BeginCreateDirectory(string path, AsyncCallback callback, object state)
		{
			return new CreateDirectoryCall(CreateDirectory).BeginInvoke(path, callback, state);
		}

		public void EndCreateDirectory(IAsyncResult asyncResult)
		{
			((CreateDirectoryCall)((AsyncResult)asyncResult).AsyncDelegate).EndInvoke(asyncResult);
		}

		/// <summary>
		/// Sends the local file from localOffset on; with a remoteOffset above 0 the remote file
		/// is appended to (APPE), else written anew (STOR). length -1 sends to the end.
		/// </summary>
		private void PutFile(string localPath, string remotePath, long remoteOffset, long localOffset, long length)
		{
			try
			{
				FtpDataType type = TransferType == FtpTransferType.Ascii ? FtpDataType.ASCII : FtpDataType.Binary;
				using(FileStream local = File.OpenRead(localPath))
				{
					local.Seek(localOffset, SeekOrigin.Begin);
					long left = length < 0 ? local.Length - localOffset : length;
					Stream remote = null;
					Run(delegate { remote = remoteOffset > 0 ? client.OpenAppend(remotePath, type, -1) : client.OpenWrite(remotePath, type, -1); }, FtpExceptionStatus.TransferFailed);
					long sent = 0;
					byte[] buffer = new byte[32768];
					try
					{
						while(left > 0)
						{
							int read = local.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
							if(read <= 0)
								throw new FtpException("The local file ended early.", FtpExceptionStatus.EndOfFilePremature, new FtpResponse(0), null);
							if(aborted)
								throw new FtpException("The transfer was aborted.", FtpExceptionStatus.Canceled, new FtpResponse(0), null);
							Run(delegate { remote.Write(buffer, 0, read); }, FtpExceptionStatus.TransferFailed);
							sent += read;
							left -= read;
							if(TransferProgress != null)
								TransferProgress(this, new FtpTransferProgressEventArgs(FtpTransferState.Uploading, sent));
						}
					}
					catch(FtpException)
					{
						// The server's late answer to an aborted transfer would be read by the next
						// command: this connection ends here.
						try { remote.Dispose(); } catch {}
						Disconnect();
						throw;
					}
					Run(delegate { remote.Dispose(); }, FtpExceptionStatus.TransferFailed);
					FtpReply reply = client.GetReply();
					if(!reply.Success)
						throw ReplyException(reply);
				}
			}
			finally
			{
				transferring = false;
			}
		}

		public void Abort()
		{
			aborted = true;
			if(!transferring)
				Disconnect();
		}

		public void Disconnect()
		{
			if(client == null)
				return;
			try
			{
				client.Dispose();
			}
			catch
			{
			}
		}

		private FtpReply Command(string command)
		{
			FtpReply reply = new FtpReply();
			Run(delegate { reply = client.Execute(command); }, FtpExceptionStatus.TransferFailed);
			if(!reply.Success)
				throw ReplyException(reply);
			return reply;
		}

		private static FtpException ReplyException(FtpReply reply)
		{
			int code;
			Int32.TryParse(reply.Code, out code);
			return new FtpException(reply.Message, FtpExceptionStatus.InvalidResponse, new FtpResponse(code), null);
		}

		private delegate void FtpCall();

		/// <summary>Runs a FluentFTP call and turns its failures into FtpException.</summary>
		private void Run(FtpCall call, FtpExceptionStatus failure)
		{
			try
			{
				call();
			}
			catch(FtpException)
			{
				throw;
			}
			catch(FluentFTP.Exceptions.FtpCommandException e)
			{
				int code;
				Int32.TryParse(e.CompletionCode, out code);
				throw new FtpException(e.Message, FtpExceptionStatus.InvalidResponse, new FtpResponse(code), e);
			}
			catch(Exception e)
			{
				if(aborted)
					throw new FtpException("The transfer was aborted.", FtpExceptionStatus.Canceled, new FtpResponse(0), e);
				Exception reason = e.InnerException != null && !(e is IOException) ? e.InnerException : e;
				throw new FtpException(reason.Message, failure, new FtpResponse(0), e);
			}
		}
	}
}
