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
        public void SetHandle(IntPtr hwnd)
        {
            handle = hwnd;
        }

        /// <summary>
        /// The owner's handle. Mono's MessageBox looks its owner up as a control and throws where none
        /// has the handle, so under Mono "no owner" is a parentless control, which belongs to no form.
        /// </summary>
        public IntPtr Handle
        {
            get { return handle == IntPtr.Zero && Type.GetType("Mono.Runtime") != null ? new Control().Handle : handle; }
        }
    }
}
