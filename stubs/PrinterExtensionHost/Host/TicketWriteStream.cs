// Stand-in for the Windows printer-extension API (printerextension.dll): the write stream of a print ticket.
using System;
using System.IO;

namespace Microsoft.Samples.Printing.PrinterExtension.Host
{
    /// <summary>
    /// A memory stream that hands its bytes to the ticket when it is closed.
    /// </summary>
    internal sealed class TicketWriteStream : MemoryStream
    {
        private Action<byte[]> onClose;

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketWriteStream"/> class.
        /// </summary>
        /// <param name="onClose">Receives the written bytes when the stream is closed.</param>
        internal TicketWriteStream(Action<byte[]> onClose)
        {
            this.onClose = onClose;
        }

        /// <summary>
        /// Hands the written bytes over (once), then releases the stream.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.onClose != null)
            {
                Action<byte[]> receiver = this.onClose;
                this.onClose = null;
                receiver(this.ToArray());
            }

            base.Dispose(disposing);
        }
    }
}
