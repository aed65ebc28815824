/*
 * Brings a window to the foreground from a handle sent as an integer, using the Win32
 * SetForegroundWindow wrapper.
 */
using LearnNote.Commom.System;
using Newtonsoft.Json.Linq;
using System;

namespace LanneRo.API
{
    public class WindowAPI
    {
        public object FocusWindow(JObject param)
        {
            var hwnd = int.Parse(param["hwnd"].ToString());
            IntPtr nhwnd = new IntPtr(hwnd);
            WindowsAPI.SetForegroundWindow(nhwnd);
            return new { data = true };
        }
    }
}
