using System;
using System.Runtime.InteropServices;

namespace DRAROTEC.Common.PInvoke
{
    /// <summary>
    /// Window functions of user32.dll (Windows only).
    /// </summary>
    public static class PInvokeUser32
    {
        /// <summary>
        /// Sets the show state of a window of another thread without waiting (nCmdShow as in
        /// ShowWindow, e.g. 3 maximize, 5 show).
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindowAsync(HandleRef hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
