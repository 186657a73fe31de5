using System;

namespace Selnodor.TangoDropBox
{
    public delegate void AccountNameChangedHandler(object sender, AccountNameChangedEventArgs e);

    /// <summary>
    /// Carries the new name of a renamed account, and its old name when the two-name constructor
    /// is used; set once in the constructor, read-only afterwards, with no null check.
    /// </summary>
    public class AccountNameChangedEventArgs : System.EventArgs
    {        
        private string oldName;
        private string newName;        

        public string OldName
        {
            get { return this.oldName; }
        }

        public string NewName
        {
            get { return this.newName; }
        }

        public AccountNameChangedEventArgs(string oldName, string newName)
        {
            this.oldName = oldName;
            this.newName = newName;
        }

        public AccountNameChangedEventArgs(string name)
        {
            this.newName = name;
        }
    }
}
