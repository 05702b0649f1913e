namespace Microsoft.Samples.Printing.PrinterExtension.Helpers
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Window functions of the operating system.
    /// </summary>
    public static class WindowHelper
    {
        /// <summary>
        /// Calls into user32.dll.
        /// </summary>
        internal static class NativeMethods
        {
            /// <summary>
            /// Brings the window of the given handle to the foreground and activates it.
            /// </summary>
            /// <param name="hWnd">Handle of the window.</param>
            /// <returns>True when the window was brought to the foreground.</returns>
            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool SetForegroundWindow(IntPtr hWnd);
        }
    }
}
