using System;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console
{
    /// <summary>
    /// Owner for dialogs and message boxes of a command-line task, built from the window handle that
    /// the calling console passes with /mainwindow (Launcher.Main); IntPtr.Zero means no owner.
    /// </summary>
    public class OwnerWindow : IWin32Window
    {
        private IntPtr handle = IntPtr.Zero;

        /// <summary>Sets the handle of the owner window.</summary>
        public void A(IntPtr hwnd)
        {
            handle = hwnd;
        }

        public IntPtr Handle
        {
            get { return handle; }
        }
    }
}
