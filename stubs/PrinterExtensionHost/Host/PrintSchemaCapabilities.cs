// Stand-in for the Windows printer-extension API (printerextension.dll): the print capabilities of a device,
// read from PrintCapabilities.xml.
using System.IO;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension.Host
{
    /// <summary>
    /// Print capabilities kept in a file.
    /// </summary>
    internal sealed class PrintSchemaCapabilities : IPrintSchemaCapabilities
    {
        private readonly string filePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSchemaCapabilities"/> class.
        /// </summary>
        /// <param name="filePath">The capabilities file.</param>
        internal PrintSchemaCapabilities(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Returns a stream over the bytes of the capabilities file.
        /// </summary>
        /// <returns>A readable, seekable stream.</returns>
        public Stream GetReadStream()
        {
            return new MemoryStream(File.ReadAllBytes(this.filePath), false);
        }
    }
}
