using System;

namespace Selnodor.TangoDropBox
{
    public delegate void SecureChangedHandler(object sender, SecureChangedEventArgs e);

    /// <summary>
    /// Carries the new Secure setting of an account.
    /// </summary>
    public class SecureChangedEventArgs : System.EventArgs
    {
        private bool secure;

        public bool Secure
        {
            get { return this.secure; }
        }

        public SecureChangedEventArgs(bool secure)
        {
            this.secure = secure;
        }
    }
}
