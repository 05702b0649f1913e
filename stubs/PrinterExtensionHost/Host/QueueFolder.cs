// Stand-in for the Windows printer-extension API (printerextension.dll): one print queue, kept as a folder
// of files.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension.Host
{
    /// <summary>
    /// A queue folder: its name is the queue name; it holds the ticket, the capabilities and the property bags.
    /// </summary>
    internal sealed class QueueFolder
    {
        #region File names

        /// <summary>The print capabilities of the device.</summary>
        internal const string CapabilitiesFile = "PrintCapabilities.xml";

        /// <summary>The print ticket of the queue.</summary>
        internal const string TicketFile = "PrintTicket.xml";

        /// <summary>The driver property bag.</summary>
        internal const string DriverPropertiesFile = "DriverProperties.xml";

        /// <summary>The queue property bag.</summary>
        internal const string QueuePropertiesFile = "QueueProperties.xml";

        /// <summary>The property bag of the user.</summary>
        internal const string UserPropertiesFile = "UserProperties.xml";

        /// <summary>The log of completed and cancelled requests.</summary>
        internal const string RequestLogFile = "requests.log";

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="QueueFolder"/> class.
        /// </summary>
        /// <param name="path">The folder of the queue.</param>
        internal QueueFolder(string path)
        {
            this.Path = path;
            this.Name = System.IO.Path.GetFileName(path);
        }

        /// <summary>
        /// Gets the folder of the queue.
        /// </summary>
        internal string Path { get; }

        /// <summary>
        /// Gets the queue name (the folder name).
        /// </summary>
        internal string Name { get; }

        /// <summary>
        /// Returns the queue folders under a root folder, sorted by name (ordinal); none when the root is missing.
        /// </summary>
        /// <param name="root">The folder of the queue folders.</param>
        /// <returns>The queue folders.</returns>
        internal static List<QueueFolder> FindAll(string root)
        {
            List<QueueFolder> queues = new List<QueueFolder>();
            if (!Directory.Exists(root))
            {
                return queues;
            }

            foreach (string folder in Directory.GetDirectories(root))
            {
                queues.Add(new QueueFolder(folder));
            }

            queues.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            return queues;
        }

        #endregion

        #region Objects of the queue

        /// <summary>
        /// Returns the full path of a file of the queue.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>The path.</returns>
        internal string GetFile(string fileName)
        {
            return System.IO.Path.Combine(this.Path, fileName);
        }

        /// <summary>
        /// Creates the queue, ticket and property bags of the queue, reading their files now.
        /// </summary>
        /// <param name="queueBagWritable">Whether the queue property bag accepts writes.</param>
        /// <returns>The context.</returns>
        internal IPrinterExtensionContext CreateContext(bool queueBagWritable)
        {
            return new PrinterExtensionContext(
                new PrinterQueue(this, queueBagWritable),
                PrintSchemaTicket.Load(this.GetFile(TicketFile), this.GetFile(CapabilitiesFile)),
                new PrinterPropertyBag(this.GetFile(DriverPropertiesFile), true),
                new PrinterPropertyBag(this.GetFile(UserPropertiesFile), true));
        }

        /// <summary>
        /// Creates a request that logs its completion into the queue folder.
        /// </summary>
        /// <returns>The request.</returns>
        internal IPrinterExtensionRequest CreateRequest()
        {
            return new PrinterExtensionRequest(this.GetFile(RequestLogFile));
        }

        #endregion
    }
}
