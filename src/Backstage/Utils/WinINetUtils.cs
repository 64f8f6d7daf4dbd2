/*
 * Wraps the WinINet InternetSetOption export to end the process's current browser session, so
 * WinINet drops its session-level state, such as session cookies.
 */
using System;
using System.Runtime.InteropServices;

namespace Box.Backstage.Utils
{
    /// <summary>
    /// Miscellaneous utilities for the WinINet API.
    /// </summary>
    internal static class WinINetUtils
    {
        #region Constants

        // This constant has been taken from "wininet.h":
        private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;

        #endregion

        #region Methods

        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.None, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);

        internal static void EndBrowserSession()
        {
            // A zero handle applies the option to the whole process rather than to one connection.
            // The boolean result is ignored.
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);
        }

        #endregion
    }
}
