using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using PrinterExtensionLibrary.AdditionalHelper;

namespace PrinterExtension
{
    /// <summary>
    /// Interaction logic for App.xaml: the start of the program.
    /// Started plainly, it waits for the printer-extension events of the driver and shows the
    /// preferences window for a PrintPreferences event. Started as
    /// <c>-Q "queue" name=value …</c> (the elevated run of PrintPreferenceWindow), it writes the
    /// settings into the queue's property bag and exits with 0 on success, else 1, without a
    /// window.
    /// </summary>
    public partial class App : Application
    {
        #region Fields

        /// <summary>
        /// Id of the printer driver whose events this program receives.
        /// </summary>
        private static readonly Guid PrinterDriverId = new Guid("c8564c4b-095f-4e7d-9ebe-e67bcac45407");

        /// <summary>
        /// Argument that starts the saving of queue settings.
        /// </summary>
        private const string QueueSettingsArgument = "-Q";

        private PrinterExtensionManager printerExtensionManager;

        // Queue name and settings of the -Q run.
        private string queueName;
        private List<string> queueSettings;
        private bool queueSettingsSaved;

        #endregion

        #region Startup and Exit

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.printerExtensionManager = new PrinterExtensionManager();

            if (e.Args.Length >= 2 && e.Args[0] == QueueSettingsArgument)
            {
                // -Q "<queue>" name=value…: the queue bags arrive with OnPrinterQueuesEnumerated.
                this.queueName = e.Args[1];
                this.queueSettings = e.Args.Skip(2).ToList();
                this.queueSettingsSaved = false;

                this.printerExtensionManager.OnPrinterQueuesEnumerated += this.OnPrinterQueuesEnumerated;
                this.printerExtensionManager.EnableEvents(PrinterDriverId);

                // A queue that is not found counts as a failure.
                this.Shutdown(this.queueSettingsSaved ? 0 : 1);
            }
            else
            {
                this.printerExtensionManager.OnDriverEvent += this.OnDriverEvent;
                this.printerExtensionManager.EnableEvents(PrinterDriverId);
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (this.printerExtensionManager != null)
            {
                this.printerExtensionManager.OnDriverEvent -= this.OnDriverEvent;
                this.printerExtensionManager.OnPrinterQueuesEnumerated -= this.OnPrinterQueuesEnumerated;
                this.printerExtensionManager.DisableEvents();
            }
        }

        #endregion

        #region Printer Extension Events

        /// <summary>
        /// Shows the preferences window for a PrintPreferences event, owned by the window of the
        /// event; modal when the event asks for it. Other reasons are ignored.
        /// </summary>
        private void OnDriverEvent(object sender, PrinterExtensionEventArgs e)
        {
            if (e.ReasonId != PrinterExtensionReason.PrintPreferences)
            {
                return;
            }

            PrintPreferenceWindow window = new PrintPreferenceWindow();
            window.Closed += (closedSender, closedArgs) => window.Dispose();
            window.Initialize(e);

            WindowInteropHelper helper = new WindowInteropHelper(window);
            helper.Owner = e.WindowParent;

            if (e.WindowModal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }

        /// <summary>
        /// Writes the settings of the -Q run into the bag of the queue of that name.
        /// </summary>
        private void OnPrinterQueuesEnumerated(object sender, PrinterQueuesEnumeratedEventArgs e)
        {
            foreach (IPrinterExtensionContext context in e)
            {
                IPrinterQueue queue = context.Queue;

                if (queue != null && string.Equals(queue.Name, this.queueName, StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        this.queueSettingsSaved = QueuePropertyBag.SaveSettingsToQueueProperty(queue.GetProperties(), this.queueSettings);
                    }
                    catch (Exception)
                    {
                        // The exit code reports the failure; the run has no window to show it.
                        this.queueSettingsSaved = false;
                    }

                    return;
                }
            }
        }

        #endregion
    }
}
