/*
 * Holds proxy connection settings shaped for XmlSerializer, which writes each XmlElement property
 * under a TangoProxy root. The password field keeps only encrypted text. Password encrypts on set,
 * decrypts on get and is left out of the XML. Pass carries the raw encrypted text as element "a",
 * so the saved file holds the encrypted form.
 */
using System.Xml.Serialization;

namespace Selnodor.TangoDropBox
{
    [XmlRoot("TangoProxy")]
    public class TangoProxy
    {
        bool enabled;
        string address = "";
        string userName = "";
        string password = "";
        bool savePassword = true;
        int port = 21;
        /// <summary>
        /// XmlSerializer runs the parameterless constructor and sets only the elements present, so
        /// these defaults survive for any missing element.
        /// </summary>
        string proxyType = "None";

        public TangoProxy()
        {

        }

        [XmlElement]
        public string Address
            {
                get { return address; }
                set { address = value; }
            }
            [XmlElement]
            public string UserName
            {
                get { return userName; }
                set { userName = value; }
            }
            [XmlIgnore]
            public string Password
            {
                get
                {
                    return TangoEncrypt.Decrypt(password);
                }
                
                set
                {
                    password = TangoEncrypt.Encrypt(value);
                }
            }
            /// <summary>
            /// Deserialization fills the field through this setter without calling Encrypt, so the
            /// XML must already hold encrypted text for Password to decrypt.
            /// </summary>
            [XmlElement("a")]
            public string Pass
            {
                get { return password; }
                set { password = value; }
            }
            [XmlElement]
            public bool SavePassword
            {
                get { return savePassword; }
                set { savePassword = value; }
            }
            [XmlElement]
            public int Port
            {
                get { return port; }
                set { port = value; }
            }
            [XmlElement]
            public bool Enabled
            {
                get { return enabled; }
                set
                {
                    enabled = value;

                }
            }
            [XmlElement]
            public string ProxyType
            {
                get { return proxyType; }
                set { proxyType = value; }
            }

    }
}
