using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using PrinterExtensionLibrary.AdditionalHelper;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// A copy of the sample queue, opened through the stand-in PrinterExtensionManager as the app
    /// opens it.
    /// </summary>
    internal sealed class SampleQueue : IDisposable
    {
        public const string QueueName = "Office Printer";

        private readonly string root = Path.Combine(Path.GetTempPath(), "pe-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Copies the sample queues; change the files in Folder before Open.
        /// </summary>
        public SampleQueue()
        {
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "queues"), "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(this.root, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "queues"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        public string Folder
        {
            get { return Path.Combine(this.root, QueueName); }
        }

        public PrinterExtensionEventArgs DriverEvent { get; private set; }

        public List<IPrinterExtensionContext> Contexts { get; private set; }

        /// <summary>
        /// Raises the driver event for the copy, from the given source application, and builds the
        /// features as PrintPreferenceWindow.Initialize does.
        /// </summary>
        public PrintHelperManager Open(string sourceApplication = "")
        {
            Environment.SetEnvironmentVariable("PRINTER_EXTENSION_QUEUES", this.root);
            Environment.SetEnvironmentVariable("PRINTER_EXTENSION_QUEUE", QueueName);
            Environment.SetEnvironmentVariable("PRINTER_EXTENSION_SOURCE", sourceApplication);

            PrinterExtensionManager manager = new PrinterExtensionManager();
            manager.OnDriverEvent += (sender, e) => this.DriverEvent = e;
            manager.OnPrinterQueuesEnumerated += (sender, e) => this.Contexts = e.ToList();
            manager.EnableEvents(Guid.Empty);

            PrintHelperManager printHelperManager = new PrintHelperManager(PrintHelperManager.UIMODE.DOCUMENT_DEFAULT, this.DriverEvent);
            printHelperManager.DisplayedPrintTicket = printHelperManager.GetSystemPrintTicket();
            printHelperManager.MakeFeatureCollection();
            return printHelperManager;
        }

        /// <summary>
        /// The XML of the driver event's ticket, read through GetReadStream.
        /// </summary>
        public string TicketXml()
        {
            using (StreamReader reader = new StreamReader(this.DriverEvent.Ticket.GetReadStream()))
            {
                return reader.ReadToEnd();
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PRINTER_EXTENSION_QUEUES", null);
            Environment.SetEnvironmentVariable("PRINTER_EXTENSION_QUEUE", null);
            Environment.SetEnvironmentVariable("PRINTER_EXTENSION_SOURCE", null);
            Directory.Delete(this.root, true);
        }
    }
}
