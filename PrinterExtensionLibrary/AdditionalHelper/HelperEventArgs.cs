using System;
using System.Runtime.InteropServices;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// Asks a control whether a chosen file exists.
    /// </summary>
    public class CheckIsFileExistEventArgs : EventArgs
    {
        public string FilePath { get; set; }

        public bool IsFileExist { get; set; }
    }

    /// <summary>
    /// Asks a control for the header of a form file.
    /// </summary>
    public class GetFormInfoEventArgs : EventArgs
    {
        public string Path { get; set; }

        public FormInfo FormInfo { get; set; }
    }

    /// <summary>
    /// Asks a control whether the last form read fits the paper (0: it does not).
    /// </summary>
    public class GetPaperCompatibleEventArgs : EventArgs
    {
        public byte PaperCompatible { get; set; }
    }

    /// <summary>
    /// Size at the start of a form file's header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FormInfo
    {
        public ushort FormWidth;
        public ushort FormLength;
    }
}
