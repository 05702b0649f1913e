// Stand-in for the Windows printer-extension API (printerextension.dll): the reasons a driver event is raised for.
using System;

namespace Microsoft.Samples.Printing.PrinterExtension.Types
{
    /// <summary>
    /// The reason identifiers carried by <see cref="PrinterExtensionEventArgs.ReasonId"/>.
    /// </summary>
    public static class PrinterExtensionReason
    {
        /// <summary>
        /// The user asked for the printing preferences of a queue.
        /// </summary>
        public static readonly Guid PrintPreferences = new Guid("ec8f261f-267c-469f-b5d6-3933023c29cc");
    }
}
