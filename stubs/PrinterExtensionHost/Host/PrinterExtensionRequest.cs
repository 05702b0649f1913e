// Stand-in for the Windows printer-extension API (printerextension.dll): the request behind a driver event,
// logged to a file.
using System;
using System.Globalization;
using System.IO;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension.Host
{
    /// <summary>
    /// A request whose completion or cancellation is appended as a line to requests.log in the queue folder.
    /// </summary>
    internal sealed class PrinterExtensionRequest : IPrinterExtensionRequest
    {
        private readonly string logPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterExtensionRequest"/> class.
        /// </summary>
        /// <param name="logPath">The log file.</param>
        internal PrinterExtensionRequest(string logPath)
        {
            this.logPath = logPath;
        }

        /// <summary>
        /// Appends <c>completed</c> to the log.
        /// </summary>
        public void Complete()
        {
            this.Append("completed");
        }

        /// <summary>
        /// Appends <c>cancelled 0x{hr:X8}: {message}</c> to the log.
        /// </summary>
        /// <param name="statusHResult">The HRESULT that gives the reason.</param>
        /// <param name="logMessage">A message for the log.</param>
        public void Cancel(uint statusHResult, string logMessage)
        {
            this.Append(string.Format(CultureInfo.InvariantCulture, "cancelled 0x{0:X8}: {1}", statusHResult, logMessage));
        }

        /// <summary>
        /// Appends one line to the log.
        /// </summary>
        private void Append(string line)
        {
            File.AppendAllText(this.logPath, line + Environment.NewLine);
        }
    }
}
