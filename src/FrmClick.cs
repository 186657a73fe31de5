/*
 * Declares a click delegate that takes a name, and list-view message codes that are offsets from
 * LVM_FIRST.
 */
using System.Windows.Forms;
using Rebex.Security.Cryptography;
using System.Drawing.Drawing2D;

namespace Selnodor.TangoDropBox
{
    public delegate void ClickEvent(string name);

    public enum LVM
    {
        LVM_FIRST = 0x1000,
        /// <summary>
        /// 0x1000 + 54 = 0x1036 here, and 0x1000 + 55 = 0x1037 for the get code below.
        /// </summary>
        LVM_SETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 54),
        LVM_GETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 55),
    }
}
