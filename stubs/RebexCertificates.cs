// Stand-in for the certificate part of the Rebex library (namespace Rebex.Security.Certificates):
// the server certificate that FluentFTP's TLS connection received, checked with the .NET chain
// builder of this machine.
using System;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Certificates
{
	public enum ValidationOptions { None = 0 }

	[Flags]
	public enum ValidationStatus
	{
		TimeNotValid = 0x1,
		Revoked = 0x2,
		UnknownCA = 0x4,
		RootNotTrusted = 0x8,
		IncompleteChain = 0x10,
		Malformed = 0x20,
		CnNotMatch = 0x40,
		UnknownError = 0x80
	}

	public class ValidationResult
	{
		private ValidationStatus status;
		private int errorCode;

		public ValidationResult(ValidationStatus status, int errorCode)
		{
			this.status = status;
			this.errorCode = errorCode;
		}

		public bool Valid { get { return status == 0; } }
		public ValidationStatus Status { get { return status; } }
		/// <summary>The X509ChainStatusFlags that no ValidationStatus names.</summary>
		public int ErrorCode { get { return errorCode; } }
	}

	public class Certificate
	{
		private X509Certificate2 certificate;

		public Certificate(X509Certificate2 certificate)
		{
			this.certificate = certificate;
		}

		public byte[] GetCertHash() { return certificate.GetCertHash(); }
		public string GetSubjectName() { return certificate.Subject; }
		public string GetIssuerName() { return certificate.Issuer; }
		public DateTime GetEffectiveDate() { return certificate.NotBefore; }
		public DateTime GetExpirationDate() { return certificate.NotAfter; }
		public X509Certificate2 Inner { get { return certificate; } }
	}

	public class CertificateChain
	{
		private Certificate[] certificates;

		/// <summary>The server certificate first, then the rest of the chain it sent.</summary>
		public CertificateChain(X509Certificate serverCertificate, X509Chain chain)
		{
			int extra = chain == null ? 0 : chain.ChainElements.Count;
			X509Certificate2 server = new X509Certificate2(serverCertificate);
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			list.Add(new Certificate(server));
			for(int i = 0; i < extra; i++)
			{
				if(chain.ChainElements[i].Certificate.Thumbprint != server.Thumbprint)
					list.Add(new Certificate(chain.ChainElements[i].Certificate));
			}
			certificates = (Certificate[])list.ToArray(typeof(Certificate));
		}

		public Certificate this[int index] { get { return certificates[index]; } }

		/// <summary>Builds the chain of the server certificate and checks it names commonName.</summary>
		public ValidationResult Validate(string commonName, ValidationOptions options)
		{
			X509Chain chain = new X509Chain();
			chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
			for(int i = 1; i < certificates.Length; i++)
				chain.ChainPolicy.ExtraStore.Add(certificates[i].Inner);
			ValidationStatus status = 0;
			X509ChainStatusFlags unknown = 0;
			if(!chain.Build(certificates[0].Inner))
			{
				foreach(X509ChainStatus s in chain.ChainStatus)
				{
					switch(s.Status)
					{
						case X509ChainStatusFlags.NoError:
							break;
						case X509ChainStatusFlags.NotTimeValid:
						case X509ChainStatusFlags.NotTimeNested:
							status |= ValidationStatus.TimeNotValid;
							break;
						case X509ChainStatusFlags.Revoked:
							status |= ValidationStatus.Revoked;
							break;
						case X509ChainStatusFlags.UntrustedRoot:
							status |= ValidationStatus.RootNotTrusted;
							break;
						case X509ChainStatusFlags.PartialChain:
							status |= ValidationStatus.IncompleteChain;
							break;
						case X509ChainStatusFlags.NotSignatureValid:
						case X509ChainStatusFlags.InvalidExtension:
						case X509ChainStatusFlags.InvalidBasicConstraints:
							status |= ValidationStatus.Malformed;
							break;
						default:
							status |= ValidationStatus.UnknownError;
							unknown |= s.Status;
							break;
					}
				}
				if(status == 0)
					status = ValidationStatus.UnknownError;
			}
			if(!NameMatches(certificates[0].Inner.GetNameInfo(X509NameType.DnsName, false), commonName))
				status |= ValidationStatus.CnNotMatch;
			return new ValidationResult(status, (int)unknown);
		}

		private static bool NameMatches(string name, string commonName)
		{
			if(name == null || commonName == null)
				return false;
			if(name.StartsWith("*."))
				return commonName.EndsWith(name.Substring(1), StringComparison.OrdinalIgnoreCase);
			return String.Equals(name, commonName, StringComparison.OrdinalIgnoreCase);
		}
	}
}

namespace Rebex.Security.Cryptography
{
	// Only imported by the program; nothing of it is used.
}
