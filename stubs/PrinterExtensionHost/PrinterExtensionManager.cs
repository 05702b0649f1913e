// Stand-in for the Windows printer-extension API (printerextension.dll): raises the events of the driver's
// queues, which are read from folders on disk (one folder a queue).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Samples.Printing.PrinterExtension.Host;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension
{
    /// <summary>
    /// Delivers the printer-extension events of a driver.
    /// </summary>
    /// <remarks>
    /// The queues are the subfolders of the folder named by the environment variable
    /// <c>PRINTER_EXTENSION_QUEUES</c>, else of <c>queues</c> beside this assembly.
    /// <c>PRINTER_EXTENSION_QUEUE</c> names the queue of the driver event (else the first by name) and
    /// <c>PRINTER_EXTENSION_SOURCE</c> the source application (else empty).
    /// </remarks>
    public class PrinterExtensionManager
    {
        #region Fields

        /// <summary>Environment variable naming the folder of the queue folders.</summary>
        internal const string QueuesVariable = "PRINTER_EXTENSION_QUEUES";

        /// <summary>Environment variable naming the queue of the driver event.</summary>
        internal const string QueueVariable = "PRINTER_EXTENSION_QUEUE";

        /// <summary>Environment variable naming the source application of the driver event.</summary>
        internal const string SourceVariable = "PRINTER_EXTENSION_SOURCE";

        private bool disabled;

        #endregion

        #region Events

        /// <summary>
        /// Raised once per <see cref="EnableEvents"/> for the queue whose preferences are asked for.
        /// </summary>
        public event EventHandler<PrinterExtensionEventArgs> OnDriverEvent;

        /// <summary>
        /// Raised once per <see cref="EnableEvents"/> with a context for every queue of the driver.
        /// </summary>
        public event EventHandler<PrinterQueuesEnumeratedEventArgs> OnPrinterQueuesEnumerated;

        #endregion

        #region Methods

        /// <summary>
        /// Starts the delivery of events: raises <see cref="OnPrinterQueuesEnumerated"/>, then
        /// <see cref="OnDriverEvent"/> with reason <see cref="PrinterExtensionReason.PrintPreferences"/>.
        /// Nothing is raised when there is no queue or after <see cref="DisableEvents"/>.
        /// </summary>
        /// <param name="printerDriverId">The id of the driver (every queue folder belongs to it).</param>
        public void EnableEvents(Guid printerDriverId)
        {
            if (this.disabled)
            {
                return;
            }

            List<QueueFolder> queues = QueueFolder.FindAll(GetQueuesRoot());
            if (queues.Count == 0)
            {
                return;
            }

            List<IPrinterExtensionContext> contexts = new List<IPrinterExtensionContext>();
            foreach (QueueFolder queue in queues)
            {
                contexts.Add(queue.CreateContext(true));
            }

            EventHandler<PrinterQueuesEnumeratedEventArgs> enumerated = this.OnPrinterQueuesEnumerated;
            if (enumerated != null)
            {
                enumerated(this, new PrinterQueuesEnumeratedEventArgs(contexts));
            }

            QueueFolder target = FindTarget(queues);
            EventHandler<PrinterExtensionEventArgs> driverEvent = this.OnDriverEvent;
            if (this.disabled || target == null || driverEvent == null)
            {
                return;
            }

            string source = Environment.GetEnvironmentVariable(SourceVariable);
            PrinterExtensionEventArgs args = new PrinterExtensionEventArgs(
                PrinterExtensionReason.PrintPreferences,
                source ?? string.Empty,
                true,
                IntPtr.Zero,
                target.CreateContext(false),
                target.CreateRequest());
            driverEvent(this, args);
        }

        /// <summary>
        /// Stops the delivery of events: a later <see cref="EnableEvents"/> raises nothing.
        /// </summary>
        public void DisableEvents()
        {
            this.disabled = true;
        }

        /// <summary>
        /// Returns the folder that holds the queue folders.
        /// </summary>
        private static string GetQueuesRoot()
        {
            string root = Environment.GetEnvironmentVariable(QueuesVariable);
            if (!string.IsNullOrEmpty(root))
            {
                return root;
            }

            string assemblyFolder = Path.GetDirectoryName(typeof(PrinterExtensionManager).Assembly.Location);
            return Path.Combine(assemblyFolder, "queues");
        }

        /// <summary>
        /// Returns the queue named by the environment (else the first), or null when no queue has that name.
        /// </summary>
        private static QueueFolder FindTarget(List<QueueFolder> queues)
        {
            string name = Environment.GetEnvironmentVariable(QueueVariable);
            if (string.IsNullOrEmpty(name))
            {
                return queues[0];
            }

            return queues.Find(q => string.Equals(q.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        #endregion
    }
}
