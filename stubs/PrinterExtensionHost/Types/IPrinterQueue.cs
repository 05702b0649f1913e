// Stand-in for the Windows printer-extension API (printerextension.dll): a print queue.
namespace Microsoft.Samples.Printing.PrinterExtension.Types
{
    /// <summary>
    /// A print queue.
    /// </summary>
    public interface IPrinterQueue
    {
        /// <summary>
        /// Gets the name of the queue.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the property bag of the queue.
        /// </summary>
        /// <returns>The queue property bag.</returns>
        IPrinterPropertyBag GetProperties();
    }
}
