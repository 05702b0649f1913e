using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// Holds the print ticket, features and property bags of one driver event.
    /// </summary>
    public class PrintHelperManager
    {
        public enum UIMODE { DOCUMENT_DEFAULT }

        private readonly PrinterExtensionEventArgs eventArgs;

        public PrintHelperManager(UIMODE mode, PrinterExtensionEventArgs eventArgs)
        {
            this.eventArgs = eventArgs;
            this.PropBagHelper = new PropertyBagHelper(eventArgs);
        }

        /// <summary>
        /// Ticket that the features are read from and written to.
        /// </summary>
        public IPrintSchemaTicket DisplayedPrintTicket { get; set; }

        /// <summary>
        /// Features of DisplayedPrintTicket; built by MakeFeatureCollection.
        /// </summary>
        public FeatureCollection FeatureCollection { get; private set; }

        public PropertyBagHelper PropBagHelper { get; private set; }

        /// <summary>
        /// The ticket that Windows handed in with the event.
        /// </summary>
        public IPrintSchemaTicket GetSystemPrintTicket()
        {
            return this.eventArgs.Ticket;
        }

        /// <summary>
        /// Builds the features from DisplayedPrintTicket and its capabilities.
        /// </summary>
        public void MakeFeatureCollection()
        {
            this.FeatureCollection = new FeatureCollection(this);
        }
    }
}
