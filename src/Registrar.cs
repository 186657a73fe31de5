/*
 * Checks and records a product registration code in the local machine registry. Register compares
 * the given code with a fixed code, ignoring case. On a match it writes that fixed code as the
 * Yazoo value, creating the key if it is missing. IsRegistered later reads the value back and
 * makes the same case-insensitive comparison. SerialNumber and IsPro are plain static values kept
 * only for the life of the process.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Selnodor.TangoDropBox
{
    public class Registrar
    {
        static string serialNumber;
        static bool isPro;
        public static bool IsRegistered()
        {
            RegistryKey key;
            try
            {
                // OpenSubKey returns null when the key is absent, so GetValue throws and the catch
                // reports the machine as unregistered.
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Selnodor\TangoDropBox");
                string storedCode = key.GetValue("Yazoo") as string;
                if (storedCode != null)
                {
                    return (storedCode.ToUpper() == "TangoDropBox-REGISTRATION-CODE-PLACEHOLDER".ToUpper());
                }

                return false;

            }
            catch
            {
                return false;
            }
        }

        public static bool Register(string regCode)
        {
           
            string validCode;
            RegistryKey key;
            try
            {
                validCode = "TangoDropBox-REGISTRATION-CODE-PLACEHOLDER";
                // A null regCode throws here inside the try, so it reaches the catch and shows the
                // error dialog.
                if (regCode.ToUpper() == validCode.ToUpper())
                {
                    // Opened writable so SetValue can succeed; CreateSubKey covers the first
                    // registration.
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Selnodor\TangoDropBox", true);
                    if (key == null)
                    {
                        key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Selnodor\TangoDropBox");
                    }
                    key.SetValue("Yazoo", validCode);
                    return true;
                }
                return false;
            }
            catch
            {
                TangoGenericErrorDialog dlg = new TangoGenericErrorDialog(null);
                dlg.TitleText = "Registration Error!";
                dlg.LabelText = "There was an error registering Tango DropBox.";
                dlg.ShowDialog();
                return false;
            }
        }

        public static string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        public static bool IsPro
        {
            get { return isPro; }
            set { isPro = value; }
        }


    }

}
