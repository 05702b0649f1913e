// Stand-in for the Windows printer-extension API (printerextension.dll): Print Schema print capabilities.
using System.IO;

namespace Microsoft.Samples.Printing.PrinterExtension.Types
{
    /// <summary>
    /// The print capabilities of a device, held as Print Schema XML.
    /// </summary>
    public interface IPrintSchemaCapabilities
    {
        /// <summary>
        /// Returns a stream over the XML of the capabilities.
        /// </summary>
        /// <returns>A readable stream.</returns>
        Stream GetReadStream();
    }
}
