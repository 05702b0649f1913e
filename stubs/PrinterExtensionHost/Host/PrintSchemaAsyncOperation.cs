// Stand-in for the Windows printer-extension API (printerextension.dll): an operation on a print ticket,
// carried out when started.
using System;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension.Host
{
    /// <summary>
    /// An operation that runs its work on <see cref="Start"/> and then raises <see cref="Completed"/>
    /// on the same thread.
    /// </summary>
    internal sealed class PrintSchemaAsyncOperation : IPrintSchemaAsyncOperation
    {
        private readonly Func<IPrintSchemaTicket> work;
        private bool started;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSchemaAsyncOperation"/> class.
        /// </summary>
        /// <param name="work">The work; it returns the ticket passed to <see cref="Completed"/>.</param>
        internal PrintSchemaAsyncOperation(Func<IPrintSchemaTicket> work)
        {
            this.work = work;
        }

        /// <inheritdoc />
        public event EventHandler<PrintSchemaAsyncOperationEventArgs> Completed;

        /// <summary>
        /// Runs the work and raises <see cref="Completed"/>; an operation starts only once.
        /// </summary>
        public void Start()
        {
            if (this.started)
            {
                throw new InvalidOperationException("The operation has already been started.");
            }

            this.started = true;
            IPrintSchemaTicket ticket = this.work();

            EventHandler<PrintSchemaAsyncOperationEventArgs> handler = this.Completed;
            if (handler != null)
            {
                handler(this, new PrintSchemaAsyncOperationEventArgs(ticket));
            }
        }
    }
}
