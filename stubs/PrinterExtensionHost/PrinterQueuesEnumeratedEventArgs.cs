// Stand-in for the Windows printer-extension API (printerextension.dll): the queues of the driver.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension
{
    /// <summary>
    /// The data of <see cref="PrinterExtensionManager.OnPrinterQueuesEnumerated"/>: one context per queue.
    /// </summary>
    public class PrinterQueuesEnumeratedEventArgs : EventArgs, IEnumerable<IPrinterExtensionContext>
    {
        private readonly List<IPrinterExtensionContext> contexts;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterQueuesEnumeratedEventArgs"/> class.
        /// </summary>
        /// <param name="contexts">The contexts of the queues.</param>
        internal PrinterQueuesEnumeratedEventArgs(IEnumerable<IPrinterExtensionContext> contexts)
        {
            if (contexts == null)
            {
                throw new ArgumentNullException(nameof(contexts));
            }

            this.contexts = new List<IPrinterExtensionContext>(contexts);
        }

        /// <summary>
        /// Returns an enumerator over the contexts of the queues.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<IPrinterExtensionContext> GetEnumerator()
        {
            return this.contexts.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator over the contexts of the queues.
        /// </summary>
        /// <returns>The enumerator.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
