// Stand-in for the Windows printer-extension API (printerextension.dll): an operation on a print ticket.
using System;

namespace Microsoft.Samples.Printing.PrinterExtension.Types
{
    /// <summary>
    /// An operation on a print ticket that reports its end through <see cref="Completed"/>.
    /// </summary>
    public interface IPrintSchemaAsyncOperation
    {
        /// <summary>
        /// Raised when the operation has finished.
        /// </summary>
        event EventHandler<PrintSchemaAsyncOperationEventArgs> Completed;

        /// <summary>
        /// Starts the operation.
        /// </summary>
        void Start();
    }
}
