// Stand-in for the Windows printer-extension API (printerextension.dll): a Print Schema print ticket.
using System.IO;

namespace Microsoft.Samples.Printing.PrinterExtension.Types
{
    /// <summary>
    /// A print ticket, held as Print Schema XML.
    /// </summary>
    public interface IPrintSchemaTicket
    {
        /// <summary>
        /// Creates an operation that validates this ticket against the capabilities of the device.
        /// </summary>
        /// <returns>The operation; its Completed event carries the validated ticket.</returns>
        IPrintSchemaAsyncOperation ValidateAsync();

        /// <summary>
        /// Creates an operation that makes the given ticket the content of this ticket.
        /// </summary>
        /// <param name="printTicketCommit">The ticket whose XML is committed.</param>
        /// <returns>The operation; its Completed event carries this ticket.</returns>
        IPrintSchemaAsyncOperation CommitAsync(IPrintSchemaTicket printTicketCommit);

        /// <summary>
        /// Tells the ticket that its XML was changed through <see cref="GetWriteStream"/>.
        /// </summary>
        void NotifyXmlChanged();

        /// <summary>
        /// Returns the print capabilities of the device.
        /// </summary>
        /// <returns>The capabilities.</returns>
        IPrintSchemaCapabilities GetCapabilities();

        /// <summary>
        /// Returns a stream over the XML of the ticket.
        /// </summary>
        /// <returns>A readable stream.</returns>
        Stream GetReadStream();

        /// <summary>
        /// Returns a stream whose content replaces the XML of the ticket when it is closed.
        /// </summary>
        /// <returns>A writable stream.</returns>
        Stream GetWriteStream();
    }
}
