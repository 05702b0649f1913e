// Stand-in for the Windows printer-extension API (printerextension.dll): the objects of one print queue.
namespace Microsoft.Samples.Printing.PrinterExtension.Types
{
    /// <summary>
    /// The queue, print ticket and property bags of one print queue.
    /// </summary>
    public interface IPrinterExtensionContext
    {
        /// <summary>
        /// Gets the print queue.
        /// </summary>
        IPrinterQueue Queue { get; }

        /// <summary>
        /// Gets the print ticket of the queue.
        /// </summary>
        IPrintSchemaTicket Ticket { get; }

        /// <summary>
        /// Gets the driver property bag (per-device settings of the driver).
        /// </summary>
        IPrinterPropertyBag DriverProperties { get; }

        /// <summary>
        /// Gets the property bag of the current user for this queue.
        /// </summary>
        IPrinterPropertyBag UserProperties { get; }
    }
}
