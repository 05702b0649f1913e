// Stand-in for the Windows printer-extension API (printerextension.dll): the data of a driver event.
using System;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension
{
    /// <summary>
    /// The data of <see cref="PrinterExtensionManager.OnDriverEvent"/>.
    /// </summary>
    public class PrinterExtensionEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterExtensionEventArgs"/> class.
        /// </summary>
        /// <param name="reasonId">Why the event is raised (see <see cref="PrinterExtensionReason"/>).</param>
        /// <param name="sourceApplication">The application that asked for the event, or an empty string.</param>
        /// <param name="windowModal">Whether the extension's window should be modal.</param>
        /// <param name="windowParent">The handle of the window to own the extension's window.</param>
        /// <param name="context">The queue, ticket and property bags of the event.</param>
        /// <param name="request">The request to complete or cancel.</param>
        public PrinterExtensionEventArgs(
            Guid reasonId,
            string sourceApplication,
            bool windowModal,
            IntPtr windowParent,
            IPrinterExtensionContext context,
            IPrinterExtensionRequest request)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            this.ReasonId = reasonId;
            this.SourceApplication = sourceApplication ?? string.Empty;
            this.WindowModal = windowModal;
            this.WindowParent = windowParent;
            this.Queue = context.Queue;
            this.Ticket = context.Ticket;
            this.DriverProperties = context.DriverProperties;
            this.UserProperties = context.UserProperties;
            this.Request = request;
        }

        /// <summary>
        /// Gets why the event is raised.
        /// </summary>
        public Guid ReasonId { get; }

        /// <summary>
        /// Gets the path or name of the application that asked for the event (empty when none).
        /// </summary>
        public string SourceApplication { get; }

        /// <summary>
        /// Gets a value indicating whether the extension's window should be modal.
        /// </summary>
        public bool WindowModal { get; }

        /// <summary>
        /// Gets the handle of the window to own the extension's window.
        /// </summary>
        public IntPtr WindowParent { get; }

        /// <summary>
        /// Gets the print queue.
        /// </summary>
        public IPrinterQueue Queue { get; }

        /// <summary>
        /// Gets the print ticket to edit.
        /// </summary>
        public IPrintSchemaTicket Ticket { get; }

        /// <summary>
        /// Gets the driver property bag.
        /// </summary>
        public IPrinterPropertyBag DriverProperties { get; }

        /// <summary>
        /// Gets the property bag of the current user.
        /// </summary>
        public IPrinterPropertyBag UserProperties { get; }

        /// <summary>
        /// Gets the request to complete or cancel.
        /// </summary>
        public IPrinterExtensionRequest Request { get; }
    }
}
