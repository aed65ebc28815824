using System;
using System.Runtime.InteropServices;

namespace LearnNote.Commom.System
{
    public class WindowsAPI
    {
        /// <summary>
        /// Brings the window with the given handle to the foreground (user32).
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
