// Stand-in for the Windows printer-extension API (printerextension.dll): a print queue kept as a folder.
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension.Host
{
    /// <summary>
    /// A print queue; its property bag is the file QueueProperties.xml of the queue folder.
    /// </summary>
    internal sealed class PrinterQueue : IPrinterQueue
    {
        private readonly QueueFolder folder;
        private readonly bool propertiesWritable;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterQueue"/> class.
        /// </summary>
        /// <param name="folder">The queue folder.</param>
        /// <param name="propertiesWritable">
        /// Whether the queue property bag accepts writes (it does only for an elevated process).
        /// </param>
        internal PrinterQueue(QueueFolder folder, bool propertiesWritable)
        {
            this.folder = folder;
            this.propertiesWritable = propertiesWritable;
        }

        /// <inheritdoc />
        public string Name
        {
            get { return this.folder.Name; }
        }

        /// <summary>
        /// Returns the queue property bag, read from its file now.
        /// </summary>
        /// <returns>The bag.</returns>
        public IPrinterPropertyBag GetProperties()
        {
            return new PrinterPropertyBag(this.folder.GetFile(QueueFolder.QueuePropertiesFile), this.propertiesWritable);
        }
    }
}
