/*
 * Shows a printer preferences dialog for one print queue, driven by the PrinterExtensionEventArgs
 * request passed to Initialize. Initialize validates the system print ticket synchronously, builds
 * the shared FeatureCollection, decrypts stored password features and sets string limits. It then
 * creates helper objects over that collection and PropBagHelper, and the list view binds to this
 * window through Panels and Features. OK validates the UI, re-encrypts secrets, saves the property
 * bags, then validates and commits the ticket asynchronously, completes the request and closes.
 * Cancel, or closing the window first, cancels the request instead, and requestCompleted keeps the
 * request from being completed or cancelled twice.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Diagnostics;
using System.Management.Automation;
using System.Windows.Data;
using System.Windows.Media;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Media.Animation;
using System.Reflection;
using System.DirectoryServices;
using Microsoft.Win32;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using PrinterExtensionLibrary.AdditionalHelper;
using Microsoft.Samples.Printing.PrinterExtension.Helpers;
using PrinterExtension.Src.UsrCtrl;
using PrinterExtension.Lib;

namespace PrinterExtension
{
    /// <summary>
    /// Printer Preference Dialog
    /// </summary>
    public partial class PrintPreferenceWindow : Window, IDisposable
    {
        // Manual reset event used for synchronization.
        private ManualResetEvent ValidatePrintTicketAsyncResetEvent = new ManualResetEvent(true);

        /// <summary>
        /// Makes Dispose idempotent: once set, later Dispose calls return without touching the
        /// reset event again.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// True while a ToggleItem storyboard runs; ToggleItem ignores clicks and Space presses
        /// until postHandle clears it, so two animations never fight over the same item heights.
        /// </summary>
        private bool bInAnimation = false;
        /// <summary>
        /// Total animation time in milliseconds that ToggleItem shares among the animated rows in
        /// proportion to their heights.
        /// </summary>
        private readonly int AnimationDelay = 150;
        /// <summary>
        /// Read once in Initialize and passed to the queue bag, owner and accounting helpers; the
        /// Default button reuses it so defaults follow the same rule.
        /// </summary>
        private bool isAdministrators;
        /// <summary>
        /// Result of Utilities.IsAppOpen for the source application, taken once in Initialize and
        /// given to the owner, accounting and header/footer helpers.
        /// </summary>
        private bool isAppFrom;

        #region Disposable

        /// <summary>
        /// Standard dispose pattern: the reset event is released only when called from Dispose(),
        /// and the disposed flag stops a second release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
                return;

            if (disposing)
            {
                ValidatePrintTicketAsyncResetEvent.Dispose();
            }

            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
        #endregion

        // data model
        public TextWatermark textWatermark = null;
        /// <summary>
        /// Kept as a field, like textWatermark, because both the OK button (save) and the Default
        /// button (clear temporary data) use it after Initialize.
        /// </summary>
        public BitmapWatermark bitmapWatermark = null;
        /// <summary>
        /// Created in Initialize and written out by SaveQueuePropertyBag when OK is pressed.
        /// </summary>
        public QueuePropertyBag queuePropertyBag = null;
        /// <summary>
        /// Saved on OK through SaveFeatureValueToUserProperty.
        /// </summary>
        public UserPropertyBag userPropertyBag = null;
        /// <summary>
        /// Saved on OK with SaveAnnotationFontValueToPropertybag.
        /// </summary>
        public AnnotationSpecifyFont annotationFont;
        /// <summary>
        /// Created in Initialize; Features, Panels, the help handlers and every button handler
        /// dereference it, so Initialize must run before the window is shown or bound.
        /// </summary>
        private PrintHelperManager printHelperManager;
        /// <summary>
        /// Filled lazily by the Panels getter from the ListViewElementManager's list and walked by
        /// ValidatePreferenceUI.
        /// </summary>
        private ObservableCollection<ListViewElement> panels = null;
        
        // temp print ticket
        private Microsoft.Samples.Printing.PrinterExtension.PrinterExtensionEventArgs printerExtensionEventArgs;

        // complete ?
        private bool requestCompleted;

        /// <summary>
        /// The high-contrast flag is set before any item loads, because OnItemLoaded reads
        /// HighContrast.IsHighContrast as each row appears.
        /// </summary>
        public PrintPreferenceWindow()
        {
            InitializeComponent();

            SetThemeHighContrast();

            // The static SystemEvents event holds a reference to this window until CloseWindow
            // or the Closing handler removes the handler.
            SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(this.UserPreferenceChanged);            
        }

        #region Initialize

        //
        // Initialize a Dialog. Every UI Widget must be Loaded
        public void Initialize(Microsoft.Samples.Printing.PrinterExtension.PrinterExtensionEventArgs eventArgs)
        {
            // Stored for later: the Closing handler, the buttons and SaveQueuePropertyBag use its
            // Request, WindowParent and SourceApplication.
            printerExtensionEventArgs = eventArgs;
            // The manager is built in DOCUMENT_DEFAULT mode around the same event arguments, and
            // every later step in this method reads its FeatureCollection and PropBagHelper.
            printHelperManager = new PrintHelperManager(PrintHelperManager.UIMODE.DOCUMENT_DEFAULT, eventArgs);


            // set values into ListView
            if (printHelperManager != null)
            {
                // set SystemPrintTicket in to print ticket
                ValidatePrintTicket(printHelperManager.GetSystemPrintTicket());


                // make feature collection
                printHelperManager.MakeFeatureCollection();


                // decrypt
                Decrypt(printHelperManager);


                // set feature limit
                SetDriverPropertyBag(printHelperManager);
                
                // The order matters: the helpers below are constructed after
                // MakeFeatureCollection, Decrypt and SetDriverPropertyBag, so they see decrypted
                // values and the limits already applied.
                isAdministrators = UtilitiesHelper.IsAdministrators();
                isAppFrom = Utilities.IsAppOpen(printerExtensionEventArgs.SourceApplication);


                // QueuePropertyBag gets the administrator flag; UserPropertyBag does not.
                queuePropertyBag = new QueuePropertyBag(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper, isAdministrators);
                userPropertyBag = new UserPropertyBag(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper);

                // These helpers are locals that are never stored; only their constructors run
                // here, all over the same FeatureCollection before ResolveConstForPropertyOpen is
                // called.
                ZoomInfo zoomInfo = new ZoomInfo(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper);
                AnnotationInfo annotationInfo = new AnnotationInfo(printHelperManager.FeatureCollection);
                NPDLFormInfo nPDLFormInfo = new NPDLFormInfo(printHelperManager.FeatureCollection);
                FeatureSeparator featureSeparator = new FeatureSeparator(printHelperManager.FeatureCollection);
                DivideCustomSheets divideCustomSheets = new DivideCustomSheets(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper);
                SecurePrint securePrint = new SecurePrint(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper);
                textWatermark = new TextWatermark(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper);
                bitmapWatermark = new BitmapWatermark(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper);
                annotationFont = new AnnotationSpecifyFont(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper);
                JobOwnerNamePassword jobOwnerNamePassword = new JobOwnerNamePassword(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper, isAdministrators, isAppFrom);
                BillingIDPassword billingIDPassword = new BillingIDPassword(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper);
                AccountingUIDisplay accountingUIDisplay = new AccountingUIDisplay(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper, isAdministrators, isAppFrom);

                string userID = UtilitiesHelper.GetUserName(); // driver needs login user name
                // The login flag comes from IsUser on the queue name and goes, with the user name,
                // into AnnotationHeaderFooter.
                bool login = UtilitiesHelper.IsUser(eventArgs.Queue.Name);
                AnnotationHeaderFooter annotationHeaderFooter = new AnnotationHeaderFooter(printHelperManager.FeatureCollection, printHelperManager.PropBagHelper, isAppFrom, login, userID);

                // Nprint is constructed only when Utilities.isNPrint reports true for the property
                // bag, and the instance is discarded.
                if (Utilities.isNPrint(printHelperManager.PropBagHelper)) { Nprint nPrint = new Nprint(printHelperManager.FeatureCollection); }

                // resolve const feature. this method will support const from propbag
                printHelperManager.FeatureCollection.ResolveConstForPropertyOpen();

                // set version info
                string version = printHelperManager.PropBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "DriverVersion");
                // DriverVersion is ex.) "8.06.1"
                DriverVer.Text = Microsoft.Samples.Printing.PrinterExtension.Properties.Resources.IDS_DRIVERVERSION + " " + version;
            }

            // Set outside the null check and before DataContext, so the title binding reads the
            // queue name on first evaluation; SaveQueuePropertyBag also passes it as the queue
            // name argument.
            WindowTitleName = eventArgs.Queue.Name;

            // set windows height
            this.Height = GetWindowHight();

            // DataContext is assigned last, so bindings to Features, Panels and the title read
            // values that are already populated.
            this.DataContext = this; // for DynamicResource {Binding ***}
        }

        /// <summary>
        /// Turns ValidateAsync into a blocking call: the Completed handler copies the validated
        /// ticket bytes and signals the reset event while this thread waits; if bytes arrived, they
        /// overwrite DisplayedPrintTicket. Any failure leaves the ticket as it was and is not
        /// reported; a null ticket does nothing.
        /// </summary>
        private void ValidatePrintTicket(IPrintSchemaTicket printTicket)
        {
            if (printTicket != null)
            {
                // Assigned before validation so that GetWriteStream below writes into the same
                // ticket that was validated.
                printHelperManager.DisplayedPrintTicket = printTicket;

                IPrintSchemaAsyncOperation validateAsyncOperation = printTicket.ValidateAsync();

                // Declared outside the try so the finally block can dispose the stream even if
                // Write throws.
                Stream internalPrintTicketStream = null;
                bool printTicketModified = false;

                try
                {
                    // Captured by the Completed delegate; null after the wait means reading failed
                    // and the ticket is left unchanged.
                    byte[] validatedPrintTicket = null;

                    // Retrieve the validated print ticket from the async operation.
                    validateAsyncOperation.Completed +=
                        delegate(object sender, PrintSchemaAsyncOperationEventArgs e)
                        {
                            // A read failure inside the callback only clears the buffer; the event
                            // is still set below so WaitOne returns.
                            try
                            {
                                using (Stream validatedTicketStream = e.Ticket.GetReadStream())
                                {
                                    // The buffer is sized from the stream length and filled with a
                                    // single Read call.
                                    validatedPrintTicket = new byte[validatedTicketStream.Length];
                                    validatedTicketStream.Read(validatedPrintTicket, 0,
                                                               validatedPrintTicket.Length);
                                }
                            }
                            catch (Exception)
                            {
                                validatedPrintTicket = null;
                            }

                            // Signalled on success and failure alike; without it WaitOne would
                            // never return.
                            ValidatePrintTicketAsyncResetEvent.Set();
                        };

                    // Initiate the async validate operation and wait for it to finish.
                    ValidatePrintTicketAsyncResetEvent.Reset();
                    // Reset runs before Start so a completion that fires immediately still sets
                    // the event and cannot be lost before WaitOne.
                    validateAsyncOperation.Start();
                    ValidatePrintTicketAsyncResetEvent.WaitOne();

                    // If the validation succeeded replace the internal print ticket.
                    if (validatedPrintTicket != null)
                    {
                        // The validated bytes are written over the displayed ticket's XML stream.
                        internalPrintTicketStream = printHelperManager.DisplayedPrintTicket.GetWriteStream();
                        internalPrintTicketStream.Write(validatedPrintTicket, 0, validatedPrintTicket.Length);

                        // Marks that a write happened, so NotifyXmlChanged runs only when new XML
                        // was written.
                        printTicketModified = true;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Only acts when a write stream was opened; if GetWriteStream failed, nothing
                    // is disposed or notified.
                    if (internalPrintTicketStream != null)
                    {
                        // Disposed before NotifyXmlChanged so the written XML is complete when the
                        // cache reserializes it.
                        internalPrintTicketStream.Dispose();

                        // Notify the underlying caching layer that the print ticket
                        // has been modifed and needs to be serialized back to XML
                        // right away.
                        if (printTicketModified)
                        {
                            printHelperManager.DisplayedPrintTicket.NotifyXmlChanged();
                        }
                    }
                }
            }
        }
        #endregion

        #region Dialog Behavior
        /// <summary>
        /// Caps the window at 768 pixels on large work areas; on smaller ones it pins the window to
        /// the top and uses the full work-area height. Example: work area 1040 high gives 768; 728
        /// high sets Top to 0 and returns 728.
        /// </summary>
        private int GetWindowHight()
        {
            System.Drawing.Rectangle r = System.Windows.Forms.SystemInformation.WorkingArea;

            if (r.Height > 768)
            {
                return 768;
            }
            else
            {
                Top = 0;

                return System.Windows.Forms.SystemInformation.WorkingArea.Height;
            }
        }
        #endregion

        #region Set HighContrast Color

        /// <summary>
        /// Set Background / Border Color according to HighContrast
        /// </summary>
        private void SetThemeHighContrast()
        {
            // Copies the current system high-contrast setting into the shared flag that the theme
            // methods below read.
            HighContrast.IsHighContrast = System.Windows.Forms.SystemInformation.HighContrast;
        }
        /// <summary>
        /// Raised through SystemEvents when system preferences change; reapplies the high-contrast
        /// state to the list background and the version text, while item borders only change as
        /// items load.
        /// </summary>
        public void UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            SetThemeHighContrast();
            SetListViewBackGround();
            SetVersionInfoTextColor();
        }

        /// <summary>
        /// Change Border color of ListViewItem (None / Visible)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnItemLoaded(object sender, RoutedEventArgs e)
        {
            // There is no else branch: in standard mode the item keeps the border its style gives
            // it.
            if (sender is ListViewItem)
            {
                ListViewItem item = (ListViewItem)sender;

                // set color / border according to high contrast
                if (HighContrast.IsHighContrast)
                {
                    item.BorderThickness = (Thickness)Application.Current.Resources["ListViewItemMarginHighContrast"];
                    item.BorderBrush = SystemColors.WindowFrameBrush;
                    
                }
            }
        }

        /// <summary>
        /// Looks up the list and grid by their XAML names and does nothing unless both exist with
        /// the expected types.
        /// </summary>
        private void SetListViewBackGround()
        {
            object obj = this.FindName("DriverSetting_ListView");
            object grid = this.FindName("DriverSetting_Grid");


            bool isListViewExist = obj is ListView;
            bool isGridExist = grid is Grid;


            if (isGridExist && isListViewExist)
            {
                ListView view = obj as ListView;
                Grid gridObj = grid as Grid;
                
                // set color / border according to high contrast
                if (HighContrast.IsHighContrast)
                {
                    // High contrast uses system brushes; the else branch uses application
                    // resources, and a missing resource key would throw on the cast.
                    view.Background = SystemColors.WindowBrush;
                    gridObj.Background = SystemColors.WindowBrush;

                    view.BorderThickness = (Thickness)Application.Current.Resources["ListViewMarginHighContrast"];
                    view.BorderBrush = SystemColors.WindowFrameBrush;
                }
                else
                {
                    view.Background = (SolidColorBrush)Application.Current.Resources["ListViewBackGroundColor"];
                    gridObj.Background = (SolidColorBrush)Application.Current.Resources["ListViewBackGroundColor"];

                    view.BorderThickness = (Thickness)Application.Current.Resources["ListViewMarginStandard"];
                    view.BorderBrush = (SolidColorBrush)Application.Current.Resources["ListViewBorderColor"];
                }
            }
        }

        /// <summary>
        /// Change VersionInfo Text Color according to Hight Color
        /// </summary>
        private void SetVersionInfoTextColor()
        {
            // Both version text blocks must exist; if either is missing, neither colour changes.
            TextBlock driverBlock = this.FindName("DriverVer") as TextBlock;
            TextBlock appBlock = this.FindName("AppVer") as TextBlock;

            if (driverBlock != null && appBlock != null)
            {
                // set color / border according to high contrast
                if (HighContrast.IsHighContrast)
                {
                    appBlock.Foreground = SystemColors.WindowFrameBrush;
                    driverBlock.Foreground = SystemColors.WindowFrameBrush;
                }
                else
                {
                    appBlock.Foreground = (SolidColorBrush)Application.Current.Resources["TextBlockVerForegroundColor"];
                    driverBlock.Foreground = (SolidColorBrush)Application.Current.Resources["TextBlockVerForegroundColor"];
                }
            }
        }
        #endregion

        #region PropertyChanged Members  -- window title
        
        /// <summary>
        /// Plain auto-property with no change notification, so it must be set before DataContext is
        /// assigned for the binding to see it.
        /// </summary>
        public string WindowTitleName { get; set; }

        /// <summary>
        /// Combines the resource prefix with the assembly file version returned by getAppVerText.
        /// </summary>
        public string AppVerText
        {
            get
            {
                return Microsoft.Samples.Printing.PrinterExtension.Properties.Resources.IDS_APPLICATIONVERSION + " " + getAppVerText();
            }
        }
        #endregion


        #region Validate Settings and Memo to be Focused Control

        //
        // Validate Testbox Value in UI and Establish Focus Target
        private bool ValidatePreferenceUI()
        {
            // Walks every panel and expands each content element that has an invalid feature,
            // remembering only the first one. Returns false after focusing it, or true when
            // nothing is invalid.
            Feature feature = null;
            Feature focusTargetFeature = null;
            ListViewElement scrollTargetElement = null;

            // Attempt to layout all items before finding invalid features
            // in order that each invalid feature is not unnecessary scrolled into view.
            foreach (ListViewElement element in panels)
            {
                // Title elements are skipped; only content elements can report an invalid feature.
                if (element is ListViewElementContent)
                {
                    ListViewElementContent content = element as ListViewElementContent;
                    feature = content.GetInvalidFeature();

                    if (feature != null)
                    {
                        // Every invalid section is expanded, not only the first, so the user can
                        // see all errors at once.
                        listViewGMgr.Expand(content);

                        if (focusTargetFeature == null)
                        {
                            focusTargetFeature = feature;
                        }
                        if (scrollTargetElement == null)
                        {
                            scrollTargetElement = content;
                        }
                    }
                }
            }
            
            // Both targets are set together in the loop, so this is true exactly when an invalid
            // feature was found.
            if (focusTargetFeature != null && scrollTargetElement != null)
            {
                FocusToInvalidFeature(focusTargetFeature, scrollTargetElement);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Focuses the first visible text or password box of the invalid feature and scrolls its
        /// row into view. If the row has no realized container, it returns without focusing or
        /// scrolling.
        /// </summary>
        private void FocusToInvalidFeature(Feature FocusTargetFeature, ListViewElement scrollTargetElement)
        {
            List<Control> TextBoxList = new List<Control>();
            ListViewItem item = this.DriverSetting_ListView.ItemContainerGenerator.ContainerFromItem(scrollTargetElement) as ListViewItem;

            if (item == null)
            {
                return;
            }

            // Finds the FeatureTextBoxBase whose FeatureName matches, then its first visible named
            // text or password box, and focuses that box.
            Action FocusToTextBox = () =>
            {
                FeatureTextBoxBase textBox_Passwordbox = FindVisualChild_FeatureTextBox(item, FocusTargetFeature);
                // focus index
                // find child text box
                if (textBox_Passwordbox != null &&
                    FindVisualChild_TextBox(textBox_Passwordbox, TextBoxList) &&
                    TextBoxList.Count > 0)
                {
                    TextBoxList[0].Focus();
                }
            };

            // A row that was just expanded has not been measured yet; focusing waits for its first
            // SizeChanged.
            if (!item.IsMeasureValid)
            {
                SizeChangedEventHandler handler = null;

                // The handler removes itself, so focus is moved only once, on the first size
                // change.
                handler = (hs, he) =>
                {
                    FocusToTextBox();
                    item.SizeChanged -= handler;
                };

                item.SizeChanged += handler;

            }
            else
            {
                FocusToTextBox();
            }

            // Scrolling runs after the focus is scheduled; the layout it causes can raise the
            // SizeChanged that the deferred handler waits for.
            DriverSetting_ListView.ScrollIntoView(scrollTargetElement);
        }

        //
        // find target control from ListView
        private PrinterExtension.Src.UsrCtrl.FeatureTextBoxBase FindVisualChild_FeatureTextBox(DependencyObject obj, Feature targetFeature)
        {
            // FeatureTextBox or requiered inner FeatureTextBox can be found
            if (obj != null)
            {
                // Matches by FeatureName with a depth-first search; the first match in visual-tree
                // order is returned.
                FeatureTextBoxBase textbox = obj as FeatureTextBoxBase;

                if (textbox != null && textbox.FeatureName == targetFeature.FeatureName)
                {
                    return textbox;
                }
            }

            int childcount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj);

            for (int i = 0; i < childcount; i++)
            {
                FeatureTextBoxBase childTextBox = FindVisualChild_FeatureTextBox(VisualTreeHelper.GetChild(obj, i), targetFeature);

                if (childTextBox != null)
                {
                    return childTextBox;
                }
            }

            return null;
        }

        //
        // find TextBox / Passwordbox from Control that is connected ListViewElement's UserControl
        private bool FindVisualChild_TextBox(DependencyObject obj, List<Control> output)
        {
            // Depth-first collection into output: a visible control named featurePasswordBox or
            // featureTextBox is added and its subtree is not searched; other nodes have their
            // children searched.
            if (obj != null)
            {
                Control control = obj as Control;

                if (control != null)
                {
                    // name of TextBox / PasswordBox is written in XAML file
                    if (control.IsVisible)
                    {
                        // These names are set in the XAML of the feature controls.
                        if (control.Name == "featurePasswordBox" || control.Name == "featureTextBox")
                        {
                            output.Add(control);
                            // The targetted control is only 1 currently but it should need multiple items in output.
                            return true;
                        }
                    }
                }
            }

            int childcount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj);

            for (int i = 0; i < childcount; i++)
            {
                FindVisualChild_TextBox(VisualTreeHelper.GetChild(obj, i), output);
            }

            // output is shared across the whole recursion, so this returns true once anything has
            // been found anywhere, including under earlier siblings.
            if (output.Count > 0)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Event Process

        //
        // This event is received when the window is closing
        private void PrintPreferenceWindow_Closing(object sender, EventArgs e)
        {
            // Set to Foreground
            WindowHelper.NativeMethods.SetForegroundWindow(printerExtensionEventArgs.WindowParent);

            // release event, also when the window is closed from the title bar
            SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(UserPreferenceChanged);

            // Closing from the title bar reaches here with requestCompleted false and cancels the
            // request; after OK or Cancel the flag is already true and nothing more is sent.
            if (!requestCompleted)
            {
                // Cancel Events
                printerExtensionEventArgs.Request.Cancel(
                    (uint)PrinterExtension.Lib.CancelReason.CancelledDuringPreferencesUI, "The user canceled the operation.");

                // Set so that a later CompleteRequestAndCloseWindow sees the request as cancelled
                // and does not complete it.
                requestCompleted = true;
            }
        }

        /// <summary>
        /// Dispatches on the button's XAML name; an unknown name does nothing.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender; // sender's type Button

            switch (button.Name)
            {
                case "CancelButton":
                    CancelRequestAndCloseWindow();
                    break;

                // OK stays disabled on success because completion arrives later through the
                // validate and commit callbacks, which close the window.
                case "OkButton":

                    // ignore while processing : prevent Dialogbox when pushed quickly
                    button.IsEnabled = false;

                    // check the error before saving, otherwise the current window should be shown
                    if (true == ValidatePreferenceUI())
                    {
                        // encrypt
                        Encrypt(printHelperManager);

                        // The queue bag is saved first and may block on an elevated process; if
                        // that fails a message box appears, but the user settings and the ticket
                        // are still saved.
                        SaveQueuePropertyBag();

                        // User-level settings, watermarks and annotation font are saved after the
                        // queue bag and before the ticket is validated.
                        this.userPropertyBag.SaveFeatureValueToUserProperty();
                        this.textWatermark.SaveUserPropertybag();
                        this.bitmapWatermark.SaveUserPropertybag();
                        this.annotationFont.SaveAnnotationFontValueToPropertybag();

                        // Second validation of the edited ticket; the chain continues as
                        // PrintTicketValidateCompleted, then CommitPrintTicketAsync, then
                        // PrintTicketCommitCompleted, which completes the request and closes.
                        IPrintSchemaAsyncOperation validateAsyncOperation = printHelperManager.DisplayedPrintTicket.ValidateAsync();
                        validateAsyncOperation.Completed += PrintTicketValidateCompleted;
                        validateAsyncOperation.Start();
                    }
                    else
                    {
                        // active on error
                        button.IsEnabled = true;
                    }

                    break;

                // Default only resets the values shown; nothing is saved until OK.
                case "DefaultButton":

                    // destroy the filepath, or the preference inappropriately shows the non-existent file path
                    textWatermark.SetTemporaryToNull();

                    // destroy the byte array, or the BitmapWatermark passes the previous item although it's default
                    bitmapWatermark.SetTemporaryToNull();

                    // set default
                    bool isApp = Utilities.IsAppOpen(printerExtensionEventArgs.SourceApplication);
                    
                    // Resets the features to defaults using the freshly read source-application
                    // flag, the header/footer limit flag and the administrator flag.
                    Features.UpdateToDefault(printHelperManager, isApp, AnnotationHeaderFooter.headfootlimit_set, isAdministrators);
                    break;

                // The CHM path is the startup folder joined to the IDS_CHMFILENAME resource, used
                // as a format string with the VP_HelpFile property value; help opens only if that
                // file exists.
                case "HelpButton":
                    // Go to CHM File
                    string filePath = string.Format(System.Windows.Forms.Application.StartupPath + @"\" + Microsoft.Samples.Printing.PrinterExtension.Properties.Resources.ResourceManager.GetString("IDS_CHMFILENAME"), printHelperManager.PropBagHelper.GetValueByString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_HelpFile", PropertyBagHelper.DATATYPE.STRING));

                    // A missing help file is silently ignored.
                    if (File.Exists(filePath))
                    {
                        System.Windows.Forms.Help.ShowHelp(null, filePath);
                    }

                    break;
            }
        }

        // F1 KeyPress Event
        private void Key_Click(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F1 builds the same help path as the Help button and opens it only if the file
            // exists.
            if (e.Key == Key.F1)
            {
                string filePath = string.Format(System.Windows.Forms.Application.StartupPath + @"\" + Microsoft.Samples.Printing.PrinterExtension.Properties.Resources.ResourceManager.GetString("IDS_CHMFILENAME"), printHelperManager.PropBagHelper.GetValueByString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_HelpFile", PropertyBagHelper.DATATYPE.STRING));

                if (File.Exists(filePath))
                {
                    System.Windows.Forms.Help.ShowHelp(null, filePath);
                }
            }
        }
        /// <summary>
        /// close Window
        /// </summary>
        private void CloseWindow()
        {
            // release event
            SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(UserPreferenceChanged);

            
            // Close is queued on the dispatcher, so it runs after the current handler returns; the
            // Closing handler then finds requestCompleted already true and sends no cancel.
            this.Dispatcher.BeginInvoke(
                (Action)(() => { Close(); })
                );
        }
        #endregion

        #region For UI Binding
        /// <summary>
        /// Binding source for the UI; it dereferences printHelperManager, so it is valid only after
        /// Initialize.
        /// </summary>
        public FeatureCollection Features
        {
            get { return printHelperManager.FeatureCollection; }
        }
        #endregion

        #region for Button Process
        /// <summary>
        /// Cancel Button Handler
        /// </summary>
        private void CancelRequestAndCloseWindow()
        {
            // Cancel Events
            printerExtensionEventArgs.Request.Cancel((uint)CancelReason.CancelledDuringPreferencesUI, "User canceled the operation");

            // Set before closing so the Closing handler does not send a second cancel.
            requestCompleted = true;
            CloseWindow();
        }

        /// <summary>
        /// The validation callback may run on another thread, so it marshals onto the dispatcher
        /// with a synchronous Invoke and starts the commit there with the validated ticket.
        /// </summary>
        private void PrintTicketValidateCompleted(object sender, PrintSchemaAsyncOperationEventArgs e)
        {
            this.Dispatcher.Invoke(
                new Action(() =>
                {
                    // do async process about synchronizing preprint ticket and print document ticket
                    CommitPrintTicketAsync(e.Ticket);
                })
                );
        }

        /// <summary>
        /// Commits the validated ticket into the system print ticket; the completion handler then
        /// finishes the request.
        /// </summary>
        private void CommitPrintTicketAsync(IPrintSchemaTicket validatedTicket)
        {
            IPrintSchemaAsyncOperation asyncOperation = printHelperManager.GetSystemPrintTicket().CommitAsync(validatedTicket);

            asyncOperation.Completed += PrintTicketCommitCompleted;
            asyncOperation.Start();
        }

        /// <summary>
        /// The commit result is not inspected; every completion leads to completing the request and
        /// closing the window.
        /// </summary>
        private void PrintTicketCommitCompleted(object sender, PrintSchemaAsyncOperationEventArgs e)
        {
            CompleteRequestAndCloseWindow();
        }

        /// <summary>
        /// Finish current task and close Windows
        /// </summary>
        private void CompleteRequestAndCloseWindow()
        {
            // Complete is run on the dispatcher. A request already cancelled, by Cancel or by
            // closing the window while validation and commit ran, is neither completed nor
            // closed again. requestCompleted is set afterwards on the calling thread, before the
            // close is queued.
            bool cancelled = false;
            // The flag is read and Complete is called on the dispatcher thread, so this check
            // cannot interleave with the Closing handler's cancel on that same thread.
            this.Dispatcher.Invoke(
                (Action)(() =>
                {
                    cancelled = requestCompleted;
                    if (!cancelled)
                    {
                        printerExtensionEventArgs.Request.Complete();
                    }
                })
                );

            // Already cancelled: the window is closing or closed, so neither the flag nor
            // CloseWindow is touched again.
            if (cancelled)
            {
                return;
            }

            // Set before CloseWindow queues Close, so the Closing handler that runs later sees the
            // request as finished.
            requestCompleted = true;
            CloseWindow();
        }
        #endregion

        #region for ListView binding
        /// <summary>
        /// Created lazily on the first binding read; the same read creates listViewGMgr, which
        /// Root_Loaded and ValidatePreferenceUI rely on.
        /// </summary>
        public ObservableCollection<ListViewElement> Panels
        {
            get
            {
                if (panels == null)
                {
                    if (listViewGMgr == null)
                    {
                        listViewGMgr = new ListViewElementManager(printHelperManager);
                    }
                    panels = listViewGMgr.ListViewElementList;
                }
                return panels;
            }
        }

        /// <summary>
        /// Set only by the Panels getter, so any use before the list view has bound to Panels would
        /// find it null.
        /// </summary>
        ListViewElementManager listViewGMgr
        {
            get;
            set;
        }

        /// <summary>
        /// A mouse click on a section title row toggles that section; other rows are ignored.
        /// </summary>
        private void OnItemClick(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("on item click");
            if (sender is ListViewItem)
            {
                ListViewItem item = (ListViewItem)sender;
                if (item.DataContext is ListViewElementTitle)
                {
                    ListViewElementTitle title = (ListViewElementTitle)item.DataContext;
                    ToggleItem(title);
                }
            }
        }

        /// <summary>
        /// Space on a section title row toggles it, so sections can be opened from the keyboard.
        /// </summary>
        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (sender is ListViewItem && e.Key == Key.Space)
            {
                ListViewItem item = (ListViewItem)sender;
                if (item.DataContext is ListViewElementTitle)
                {
                    ListViewElementTitle title = (ListViewElementTitle)item.DataContext;
                    ToggleItem(title);
                }
            }
        }

        /// <summary>
        /// Expands or collapses a section title with a staggered height animation over all realized
        /// rows below it. Expanding reveals the rows, measures their natural height, then grows
        /// them one after another from zero. Collapsing shrinks them bottom-up and hides them only
        /// when the animation ends.
        /// </summary>
        private void ToggleItem(ListViewElementTitle collapsibleItem)
        {
            if (collapsibleItem == null || bInAnimation)
            {
                return;
            }

            // get children
            List<ListViewItem> children = new List<ListViewItem>();
            // Declared as null first so the lambda can call itself for nested titles; descendants
            // of nested titles are collected whether or not those titles are expanded.
            Action<List<ListViewElement>> addChildren = null;
            addChildren = (elements) =>
                {
                    if (elements == null)
                    {
                        return;
                    }
                    foreach (var element in elements)
                    {
                        ListViewItem item = this.DriverSetting_ListView.ItemContainerGenerator.ContainerFromItem(element) as ListViewItem;
                        // Rows without a container, such as virtualized ones, are skipped and not
                        // animated.
                        if (item != null)
                        {
                            children.Add(item);
                        }

                        if (element is ListViewElementTitle)
                        {
                            addChildren((element as ListViewElementTitle).Children);
                        }
                    }
                };

            addChildren(collapsibleItem.Children);

            // expanding?
            bool bExpanding = !collapsibleItem.IsExpanded;

            // set height of children
            Action<double> setChildrenHeight = (height) =>
                {
                    foreach (var child in children)
                    {
                        child.Height = height;
                    }
                };

            // Runs after the animation, or after Begin throws: expanding restores automatic height
            // with NaN; collapsing hides the rows only now, after they reached zero. It always
            // clears bInAnimation.
            Action postHandle = () =>
                {
                    if (bExpanding)
                    {
                        setChildrenHeight(double.NaN);
                    }
                    else
                    {
                        collapsibleItem.ToggleCollapse();
                    }
                    bInAnimation = false;
                };

            // Rows are shown at automatic height and laid out first, so RenderSize holds their
            // natural height for the animation targets.
            if (bExpanding)
            {
                setChildrenHeight(double.NaN);

                collapsibleItem.ToggleCollapse();

                foreach (var child in children)
                {
                    child.UpdateLayout();
                }
            }
            else
            {
                // Collapsing walks the rows in reverse, so the bottom row shrinks first.
                children.Reverse();
            }

            int totalTime = 0;
            int eachSliceTime = 0;

            // total height
            double totalHeight = children.Select(x => x.RenderSize.Height).Sum();

            // make animation
            Storyboard sb = new Storyboard();
            // Each row gets its own animation, started when the previous one ends.
            foreach (var child in children)
            {
                Size s = child.RenderSize;

                // Zero-height rows get no animation; this also means the division below only runs
                // when totalHeight is above zero.
                if (s.Height == 0)
                {
                    continue;
                }

                // A row's slice is its share of AnimationDelay by height, rounded away from zero.
                // Example: four rows of 40 out of 160 give 150 * 40 / 160 = 37.5, so 38 ms each,
                // 152 ms in total.
                eachSliceTime = Convert.ToInt32(Math.Round(AnimationDelay * child.RenderSize.Height / totalHeight, 0, MidpointRounding.AwayFromZero));

                // BeginTime is the running total, which chains the animations in sequence; HoldEnd
                // keeps each final height until the storyboard is removed.
                DoubleAnimation heightAnimation = new DoubleAnimation()
                {
                    BeginTime = TimeSpan.FromMilliseconds(totalTime),
                    Duration = TimeSpan.FromMilliseconds(eachSliceTime),
                    FillBehavior = FillBehavior.HoldEnd
                };

                // Expanding grows from 0 to the measured height; collapsing shrinks from the
                // current height to 0.
                if (bExpanding)
                {
                    heightAnimation.To = child.RenderSize.Height;
                    heightAnimation.From = 0;
                }
                else
                {
                    heightAnimation.From = child.RenderSize.Height;
                    heightAnimation.To = 0;
                }

                // Advances the start time for the next row by this row's slice.
                totalTime += eachSliceTime;

                Storyboard.SetTarget(heightAnimation, child);
                Storyboard.SetTargetProperty(heightAnimation, new PropertyPath("Height"));
                sb.Children.Add(heightAnimation);
            }
        
            // post handle when completed animation
            sb.Completed += (s, e) =>
                {
                    // Stopping and removing the storyboard drops the held animated values;
                    // otherwise the HoldEnd values would override the Height set in postHandle.
                    sb.Stop();

                    foreach (var child in children)
                    {
                        sb.Remove(child);
                    }

                    postHandle();

                    // After expanding, the rows are laid out at natural height again so
                    // ScrollToCompent works with real sizes.
                    if (bExpanding)
                    {
                        foreach (var child in children)
                        {
                            child.UpdateLayout();
                        }

                        ScrollToCompent(collapsibleItem, children);
                    }
                };

            // Heights go to zero only after RenderSize has been read above, so rows do not flash
            // at full height before the animation starts.
            if (bExpanding)
            {
                setChildrenHeight(0);
            }

            // Set just before Begin; if Begin throws, postHandle still completes the toggle and
            // clears the flag.
            bInAnimation = true;
            try
            {
                // begin animation
                sb.Begin();
            }
            catch
            {
                // fail process
                postHandle();
            }
        }

        /// <summary>
        /// After expanding, scrolls so the title and its rows are visible. If title plus rows are
        /// taller than the viewport, the title is scrolled to the top; otherwise, if they extend
        /// past the bottom, the last direct child is scrolled into view. Example: viewport 400,
        /// title at 300, title 30 plus rows 150 gives 180, which fits in 400 but exceeds 100, so
        /// the last child is scrolled into view.
        /// </summary>
        private void ScrollToCompent(ListViewElementTitle collapsibleItem, List<ListViewItem> children)
        {
            // The title's container must be realized here; it was just clicked, so it is on
            // screen.
            ListViewItem titleItem = this.DriverSetting_ListView.ItemContainerGenerator.ContainerFromItem(collapsibleItem) as ListViewItem;

            // calculate absolute position of current component : ListViewitem
            Point pos = titleItem.TransformToVisual(_scrollView).Transform(new Point(0, 0));
            // The position is relative to the scroll viewer's viewport, not to the top of the
            // content.
            double absY = pos.Y; // current item absolute Y position

            double maxHeight = _scrollView.ActualHeight; // max Height

            double virtualItemsRelativeHeight = 0;  // virtual Items Height

            foreach (var item in children)
            {
                virtualItemsRelativeHeight += item.RenderSize.Height;
            }


            // if titleitem is at the bottom of ScrollViewer, move titleItem to top
            double bottomPosw = virtualItemsRelativeHeight + titleItem.ActualHeight;

            // Adding the viewport-relative Y to the current offset places the title row at the top
            // of the viewport.
            if (bottomPosw > maxHeight)
            {
                _scrollView.ScrollToVerticalOffset(_scrollView.VerticalOffset + absY);
                return;
            }

            // collapsibleitem is at the bottom of ScrollViewer, move last item to top
            if (bottomPosw > maxHeight - absY)
            {
                // Only direct children are checked here, even though the height sum above includes
                // nested rows.
                if (collapsibleItem.Children.Count() != 0)
                {
                    var virtualItem = collapsibleItem.Children[collapsibleItem.Children.Count() - 1];
                    DriverSetting_ListView.ScrollIntoView(virtualItem);
                }
            }
        }
        #endregion

        #region versioninfo
        /// <summary>
        /// Get Print Extension Version
        /// </summary>
        /// <returns></returns>
        private string getAppVerText()
        {
            // Reads the AssemblyFileVersion attribute of this assembly for the version line.
            AssemblyFileVersionAttribute assemblyFileVersion = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;

            return assemblyFileVersion.Version.ToString();
        }
        #endregion

        #region Decrypt PrintTicket of Driver Property

        // Decrypt special method for driver property from key / iv / base64 string
        private void Decrypt(PrintHelperManager printHelperManager)
        {
            // Loads five password features for editing: the admin owner and billing passwords are
            // decrypted from queue properties, the other three from the feature's own string. Each
            // is decrypted with AESand the VP_BaseKey and VP_BaseIV properties, passed through
            // Utilities.Base64Code and set without raising change events. Missing features are
            // skipped.
            Dictionary<string, Feature_String> stringFeatures = new Dictionary<string, Feature_String>();
            stringFeatures.Add("SecurePrintPasscode", printHelperManager.FeatureCollection["JobSecurePrintPasscode"] as Feature_String);
            stringFeatures.Add("JobOwnerNamePassword_Admin", printHelperManager.FeatureCollection["JobJobOwnerNamePassword_Admin"] as Feature_String);
            stringFeatures.Add("BillingIDPassword_Admin", printHelperManager.FeatureCollection["JobBillingIDPassword_Admin"] as Feature_String);
            stringFeatures.Add("JobOwnerNamePassword_User", printHelperManager.FeatureCollection["JobJobOwnerNamePassword_User"] as Feature_String);
            stringFeatures.Add("BillingIDPassword_User", printHelperManager.FeatureCollection["JobBillingIDPassword_User"] as Feature_String);

            // Only the admin entries have queue sources; keys absent here fall back to the ticket
            // value.
            Dictionary<string, string> queuefeature = new Dictionary<string, string>();


            queuefeature.Add("JobOwnerNamePassword_Admin", this.printHelperManager.PropBagHelper.GetQueuePropertyValueByString("JobOwnerNamePassword", PropertyBagHelper.DATATYPE.STRING));
            queuefeature.Add("BillingIDPassword_Admin", this.printHelperManager.PropBagHelper.GetQueuePropertyValueByString("BillingIDPassword", PropertyBagHelper.DATATYPE.STRING));

            // Key and IV are read from the same PERDEVMODE bag that Encrypt later uses, so both
            // directions share them.
            string key = printHelperManager.PropBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_BaseKey");
            string iv = printHelperManager.PropBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_BaseIV");


            foreach (var k in stringFeatures.Keys)
            {

                if (stringFeatures[k] != null)
                {
                    if (queuefeature.ContainsKey(k))
                    {

                        // Admin values come from the queue property bag, so the ticket feature
                        // shows the queue-wide value rather than the ticket's own.
                        stringFeatures[k].SetStringValueWithoutEvent(Utilities.Base64Code(UtilitiesHelper.DecryptAES(queuefeature[k], key, iv)));
                    }
                    else
                    {
                        // The other features decrypt their current value in place.
                        stringFeatures[k].SetStringValueWithoutEvent(Utilities.Base64Code(UtilitiesHelper.DecryptAES(stringFeatures[k].StringValue, key, iv)));
                    }
                }
            }
        }

        // Encrypt special method for driver property from key / iv / base64 string
        private void Encrypt(PrintHelperManager printHelperManager)
        {
            // Reverses Decrypt before saving: each present feature's string is passed through
            // Utilities.Base64Decode, encrypted with the same key and IV, and written back without
            // events. Missing features are skipped.
            Feature_String securePrintPasscodeFeature = printHelperManager.FeatureCollection["JobSecurePrintPasscode"] as Feature_String;
            Feature_String ownerPasswordAdminFeature = printHelperManager.FeatureCollection["JobJobOwnerNamePassword_Admin"] as Feature_String;
            Feature_String ownerPasswordUserFeature = printHelperManager.FeatureCollection["JobJobOwnerNamePassword_User"] as Feature_String;
            Feature_String billingPasswordAdminFeature = printHelperManager.FeatureCollection["JobBillingIDPassword_Admin"] as Feature_String;
            Feature_String billingPasswordUserFeature = printHelperManager.FeatureCollection["JobBillingIDPassword_User"] as Feature_String;

            string key = printHelperManager.PropBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_BaseKey");
            string iv = printHelperManager.PropBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_BaseIV");

            if (securePrintPasscodeFeature != null)
            {
                securePrintPasscodeFeature.SetStringValueWithoutEvent(UtilitiesHelper.EncryptAES(Utilities.Base64Decode(securePrintPasscodeFeature.StringValue), key, iv));
            }

            if (ownerPasswordAdminFeature != null)
            {
                ownerPasswordAdminFeature.SetStringValueWithoutEvent(UtilitiesHelper.EncryptAES(Utilities.Base64Decode(ownerPasswordAdminFeature.StringValue), key, iv));
            }
            if (ownerPasswordUserFeature != null)
            {
                ownerPasswordUserFeature.SetStringValueWithoutEvent(UtilitiesHelper.EncryptAES(Utilities.Base64Decode(ownerPasswordUserFeature.StringValue), key, iv));
            }
            if (billingPasswordAdminFeature != null)
            {
                billingPasswordAdminFeature.SetStringValueWithoutEvent(UtilitiesHelper.EncryptAES(Utilities.Base64Decode(billingPasswordAdminFeature.StringValue), key, iv));
            }
            if (billingPasswordUserFeature != null)
            {
                billingPasswordUserFeature.SetStringValueWithoutEvent(UtilitiesHelper.EncryptAES(Utilities.Base64Decode(billingPasswordUserFeature.StringValue), key, iv));
            }
        }

        /// <summary>
        /// Applies string limits from the driver property bag to six string features. Property
        /// names are built from a prefix per feature: JobBillingID_Admin uses VP_USEID_MinLength,
        /// VP_USEID_MaxLength, VP_USEID_Unit and VP_USEID_Range. Admin and User variants share a
        /// prefix.
        /// </summary>
        private void SetDriverPropertyBag(PrintHelperManager printHelperManager)
        {
            // set character limit from PropertyBag
            Dictionary<string, Feature_String> features = new Dictionary<string, Feature_String>();
            features.Add("JobOwnerName_Admin", printHelperManager.FeatureCollection["JobJobOwnerName_Admin"] as Feature_String);
            features.Add("JobOwnerName_User", printHelperManager.FeatureCollection["JobJobOwnerName_User"] as Feature_String);
            features.Add("JobSecurePrintUserID", printHelperManager.FeatureCollection["JobSecurePrintUserID"] as Feature_String);
            features.Add("JobRetrieveDocName", printHelperManager.FeatureCollection["JobRetrieveDocName"] as Feature_String);
            features.Add("JobBillingID_Admin", printHelperManager.FeatureCollection["JobBillingID_Admin"] as Feature_String);
            features.Add("JobBillingID_User", printHelperManager.FeatureCollection["JobBillingID_User"] as Feature_String);

            Dictionary<string, string> driverpropertyfeature = new Dictionary<string, string>();
            driverpropertyfeature.Add("JobOwnerName_Admin", "JOAU");
            driverpropertyfeature.Add("JobOwnerName_User", "JOAU");
            driverpropertyfeature.Add("JobBillingID_Admin", "USEID");
            driverpropertyfeature.Add("JobBillingID_User", "USEID");
            driverpropertyfeature.Add("JobSecurePrintUserID", "USERNAME");
            driverpropertyfeature.Add("JobRetrieveDocName", "JOBNAME");

            // The feature set name decides RangeType for the two features handled specially below.
            string featureSet = printHelperManager.PropBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_FeatureSet");

            // update feature limit
            foreach (string k in features.Keys)
            {
                if (features[k] != null)
                {
                    string feature = driverpropertyfeature[k];
                    string min = "VP_" + feature + "_MinLength";
                    string max = "VP_" + feature + "_MaxLength";

                    // JobRetrieveDocName takes its maximum from VP_JOBNAMEUI_MaxLength instead of
                    // VP_JOBNAME_MaxLength.
                    if (k == "JobRetrieveDocName")
                        max = "VP_JOBNAMEUI_MaxLength";

                    string unit = "VP_" + feature + "_Unit";
                    string range = "VP_" + feature + "_Range";

                    // Every limited feature uses the same VP_StringCodeSet value as its type.
                    features[k].SetType = printHelperManager.PropBagHelper.GetInt(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_StringCodeSet");
                    features[k].SetRangeMin(printHelperManager.PropBagHelper.GetInt(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, min));
                    features[k].SetRangeMax(printHelperManager.PropBagHelper.GetInt(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, max));
                    features[k].UnitType = printHelperManager.PropBagHelper.GetInt(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE,unit);

                   

                    // These two ignore their _Range property: FX gives 2, IBG gives 1, and any
                    // other set leaves RangeType unchanged.
                    if (k == "JobSecurePrintUserID" || k=="JobRetrieveDocName")
                    {
                        switch (featureSet)
                        {
                            case "FX":
                                features[k].RangeType = 2;
                                break;
                            case "IBG":
                                features[k].RangeType = 1;
                                break;
                        }
                    }
                    else
                    {
                        features[k].RangeType = printHelperManager.PropBagHelper.GetInt(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE,range);
                    }

                    // Called last, after type, range limits, unit and range type have been
                    // assigned.
                    features[k].SetPlaceholderText();
                }
            }
        }

#endregion

        #region Window Loaded Process

        /// <summary>
        /// Opens the first section on load; this needs listViewGMgr, which the Panels binding
        /// creates before the window is loaded.
        /// </summary>
        private void Root_Loaded(object sender, RoutedEventArgs e)
        {
            listViewGMgr.ExpandFirstTitle();
        }

        #endregion

        #region Save QueuePropertyBag
        /// <summary>
        /// Save QueuePropertyBag
        /// </summary>
        private void SaveQueuePropertyBag()
        {
            // Tries a direct save first; if that reports false, only the changed settings are
            // passed to an elevated run of this executable. An empty settings string means nothing
            // is saved that way, and failure only shows a message.
            bool bSaveDirect = queuePropertyBag.SaveFeatureValueToQueueProperty();

            if (bSaveDirect == false)
            {
                string makeString = queuePropertyBag.MakeModifiedSettingsString(QueuePropertyBag.MakeStringMode.ONLY_CHANGED);

                // Starts as true so that an empty settings string never shows the error.
                bool succeededToSaveQueueBag = true;

                if (makeString.Length > 0)
                {

                    // prepare execute processStart
                    ProcessStartInfo processStart = new ProcessStartInfo();

                    // quotes in the queue name must not end the quoted argument
                    string quotedQueueName = (WindowTitleName ?? string.Empty).Replace("\"", "\\\"");

                    // start this process
                    processStart.FileName = System.Reflection.Assembly.GetExecutingAssembly().Location; // path of exe
                    // Example: queue Office gives -Q "Office" with makeString appended right after
                    // the closing quote; no separator is added here.
                    processStart.Arguments = string.Format("{0} \"{1}\"{2}", "-Q", quotedQueueName, makeString);
                    // The runas verb asks for elevation; declining it makes Process.Start throw,
                    // which counts as a failure below.
                    processStart.Verb = "runas";

                    // Blocks the UI thread until the elevated process exits; only exit code 0
                    // counts as success.
                    try
                    {
                        // start native process
                        using (Process p = Process.Start(processStart))
                        {
                            // wait complete by WaitForExit
                            p.WaitForExit();


                            // succeeded to save queue bag?
                            succeededToSaveQueueBag = (p.ExitCode == 0);
                        }
                    }
                    catch (Exception)
                    {
                        // Any start or wait failure, including declined elevation, is reported
                        // through the message box below.
                        succeededToSaveQueueBag = false;
                    }

                    // confirm save result is ok
                    if (!succeededToSaveQueueBag)
                    {
                        // The error text and title come from the queue bag helper.
                        MessageBox.Show(queuePropertyBag.MakeErrorMessage(), queuePropertyBag.MakeErrorTitle(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
            }
        }
        #endregion
    }
}
