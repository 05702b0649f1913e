// Stand-in for the Windows printer-extension API (printerextension.dll): the objects of one print queue.
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension.Host
{
    /// <summary>
    /// The queue, ticket and property bags of one queue folder.
    /// </summary>
    internal sealed class PrinterExtensionContext : IPrinterExtensionContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterExtensionContext"/> class.
        /// </summary>
        internal PrinterExtensionContext(
            IPrinterQueue queue,
            IPrintSchemaTicket ticket,
            IPrinterPropertyBag driverProperties,
            IPrinterPropertyBag userProperties)
        {
            this.Queue = queue;
            this.Ticket = ticket;
            this.DriverProperties = driverProperties;
            this.UserProperties = userProperties;
        }

        /// <inheritdoc />
        public IPrinterQueue Queue { get; }

        /// <inheritdoc />
        public IPrintSchemaTicket Ticket { get; }

        /// <inheritdoc />
        public IPrinterPropertyBag DriverProperties { get; }

        /// <inheritdoc />
        public IPrinterPropertyBag UserProperties { get; }
    }
}
