using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Summary description for RegionMaker.
	/// </summary>
	public class RegionMaker
	{
		/// <summary>
		/// The transparency key is the top-left pixel, compared by full ARGB, so alpha matters.
		/// Each run of other pixels in a row becomes a one-pixel-high rectangle. For example, the
		/// row K A A K A gives x=1 width 2 and x=4 width 1. An image made entirely of the key color
		/// returns null.
		/// </summary>
		public RegionMaker()
		{
		}

		// takes an image and treats the top left pixel as the transparency color
		// looks top to bottom and adds region cut outs based on that color
		public static Region MakeRegion(Bitmap skinBmp)
		{
			if (skinBmp == null)
				return null;

			// Region to return.
			Region wholeRegion = null;

			// Holds region strip as we add/dif the strip to/from region.
			Region strip;

			// Set color to chroma color.
			Color chromaColor = skinBmp.GetPixel(0, 0);

			// Flags for determining what we do down the road.
			bool inside = false;
			int insideStart = 0;

			// Step through each scanline.
			for (int y=0; y<skinBmp.Height; y++)
			{
				// Step through each scanline pixel.
				for (int x=0; x<skinBmp.Width; x++)
				{
					// If the pixel equals the chroma color...
					if (skinBmp.GetPixel(x, y).ToArgb() == chromaColor.ToArgb())
					{
						// Check wether we are inside a coloring strip...
						if (inside)
						{
							//  if we are inside a coloring strip, set our flag to false.
							inside = false;

							// And take the region we found and add it to our return variable.
							strip = new Region(new Rectangle(insideStart, y, x - insideStart, 1));
							
							// The first strip becomes the accumulator, and later strips are merged
							// into it.
							if (wholeRegion == null)
								wholeRegion = strip;
							else
								wholeRegion.Union(strip);
						}
					}
					else if (inside == false)
					{
						// If we are not currently inside a strip, set
						// our flag to inside (true), and set our strip
						// indicator coordinate.
						inside = true;
						insideStart = x;
					}	
				}

				// Close a strip that runs up to the end of the scanline.
				if (inside)
				{
					// Resetting here stops a strip from carrying over into the next scanline.
					inside = false;
					strip = new Region(new Rectangle(insideStart, y, skinBmp.Width - insideStart, 1));

					if (wholeRegion == null)
						wholeRegion = strip;
					else
						wholeRegion.Union(strip);
				}
			}

			// Return region.
			return wholeRegion;
		}
	}

	/// <summary>
	/// Summary description for CustomSecureCertificateVerifier.
	/// </summary>
	public class CustomSecureCertificateVerifier : ICertificateVerifier
	{
		/// <summary>
		/// Static, so an acceptance lasts for the process and is shared by every verifier. The key
		/// is the Base64 certificate hash, and it is added only after the user presses OK.
		/// </summary>
		private static Hashtable acceptedCertificates = new Hashtable();

		public TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain)
		{
			// A chain that validates is accepted with no dialog and no cache lookup.
			ValidationResult validation = certificateChain.Validate(commonName, ValidationOptions.None);
			if( validation.Valid )
				return TlsCertificateAcceptance.Accept;
			
			ValidationStatus status = validation.Status;

			ValidationStatus[] statuses = (ValidationStatus[])Enum.GetValues( typeof( ValidationStatus ) );
			
			System.Text.StringBuilder resultBuilder = new System.Text.StringBuilder();			

			for( int i=0 ; i < statuses.Length ; i++ )
			{
				if( ( status & statuses[i] ) !=0)
				{
					// Clearing the bit stops a later enum value that shares it from being reported
					// again. This leaves status unusable for the rejection mapping below, which
					// reads validation.Status instead.
					status ^= statuses[i];
					
					string statusDetails;

					switch( statuses[i] )
					{
						case ValidationStatus.TimeNotValid:
							statusDetails = "Server certificate has expired or is not valid yet.";
							break;
						case ValidationStatus.Revoked:
							statusDetails = "Server certificate has been revoked.";
							break;
						case ValidationStatus.UnknownCA:
							statusDetails = "Server certificate was issued by an unknown authority.";
							break;
						case ValidationStatus.RootNotTrusted:
							statusDetails = "Server certificate was issued by an untrusted authority.";
							break;
						case ValidationStatus.IncompleteChain:
							statusDetails = "Server certificate does not chain up to a trusted root authority.";
							break;
						case ValidationStatus.Malformed:
							statusDetails = "Server certificate is malformed.";
							break;
						case ValidationStatus.CnNotMatch:
							statusDetails = "Server hostname does not match to the certificate.";
							break;
						case ValidationStatus.UnknownError:
							// The error code is shown in hexadecimal.
							statusDetails = String.Format("Error {0:x} encountered while validating server's certificate.", validation.ErrorCode);
							break;
						default:
							statusDetails = statuses[i].ToString();
							break;
					}
					resultBuilder.AppendFormat( "{0}\r\n", statusDetails );
				}
			}

			// get the server certificate
			Certificate cert = certificateChain[0];

			// was the certificate accepted in a previous connection?
			if(acceptedCertificates.Contains(Convert.ToBase64String(cert.GetCertHash())))
				return TlsCertificateAcceptance.Accept;

			//show certificate problems
			CertificateVerifierDialog dlg = new CertificateVerifierDialog();
			dlg.Problem = resultBuilder.ToString();
			
			// show subject name
			dlg.Subject = cert.GetSubjectName();

			// show issuer name
			dlg.Issuer = cert.GetIssuerName();

			// show validity info
			dlg.ValidFrom = cert.GetEffectiveDate().ToString();
			dlg.ValidTo = cert.GetExpirationDate().ToString();

			// show message dialog
			System.Windows.Forms.DialogResult result = dlg.ShowDialog();

			if(result == System.Windows.Forms.DialogResult.OK)
			{
				// accept the certificate
				acceptedCertificates.Add(Convert.ToBase64String(cert.GetCertHash()), cert);
				return TlsCertificateAcceptance.Accept;
			}

			// reject the certificate
			if ((validation.Status & ValidationStatus.TimeNotValid) != 0)
			{
				// expired
				return TlsCertificateAcceptance.Expired;
			}
			else if ((validation.Status & ValidationStatus.Revoked) != 0)
			{
				// revoked
				return TlsCertificateAcceptance.Revoked;
			}
			else if ((validation.Status & (ValidationStatus.UnknownCA | ValidationStatus.RootNotTrusted | ValidationStatus.IncompleteChain)) != 0)
			{
				// issuer unknown
				return TlsCertificateAcceptance.UnknownAuthority;
			}
			else if ((validation.Status & (ValidationStatus.Malformed | ValidationStatus.UnknownError)) != 0)
			{
				// not a certificate
				return TlsCertificateAcceptance.Other;
			}
			else
			{
				// other
				return TlsCertificateAcceptance.Bad;
			}
		}
	}
}
