// Stand-in for the Windows printer-extension API (printerextension.dll): the result of a print ticket operation.
using System;

namespace Microsoft.Samples.Printing.PrinterExtension.Types
{
    /// <summary>
    /// The result of an <see cref="IPrintSchemaAsyncOperation"/>.
    /// </summary>
    public class PrintSchemaAsyncOperationEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSchemaAsyncOperationEventArgs"/> class.
        /// </summary>
        /// <param name="ticket">The ticket the operation produced.</param>
        internal PrintSchemaAsyncOperationEventArgs(IPrintSchemaTicket ticket)
        {
            this.Ticket = ticket;
        }

        /// <summary>
        /// Gets the ticket the operation produced.
        /// </summary>
        public IPrintSchemaTicket Ticket { get; }
    }
}
