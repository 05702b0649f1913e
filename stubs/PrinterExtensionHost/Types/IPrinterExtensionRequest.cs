// Stand-in for the Windows printer-extension API (printerextension.dll): the request behind a driver event.
namespace Microsoft.Samples.Printing.PrinterExtension.Types
{
    /// <summary>
    /// The request that a driver event asks the extension to carry out.
    /// </summary>
    public interface IPrinterExtensionRequest
    {
        /// <summary>
        /// Reports that the request has been carried out.
        /// </summary>
        void Complete();

        /// <summary>
        /// Reports that the request has been abandoned.
        /// </summary>
        /// <param name="statusHResult">The HRESULT that gives the reason.</param>
        /// <param name="logMessage">A message for the log.</param>
        void Cancel(uint statusHResult, string logMessage);
    }
}
