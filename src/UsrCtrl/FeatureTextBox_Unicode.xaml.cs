/*
 * A WPF text box control that edits a bound Feature_String through a FeatureTextBoxDisplay kept in
 * the display field. Assigning Feature first handles the two job-owner features, storing
 * Utilities.Base64Code of the current login name. It then initializes the display and calls the
 * base class callback. The ToCutExtraChars property is forwarded to the display. When the display
 * reports a new SelectionStart, the caret is moved to follow it.
 */
using System.Windows;
using System.Windows.Controls;
using PrinterExtensionLibrary.AdditionalHelper;
using System;

namespace PrinterExtension.Src.UsrCtrl
{
    /// <summary>
    /// Interaction logic for FeatureTextBox_Unicode.xaml
    /// </summary>
    public sealed partial class FeatureTextBox_Unicode : FeatureTextBoxBase
    {
        #region Properties

        /// <summary>
        /// Changes to Display go to the base class's OnFeatureSpecified callback.
        /// </summary>
        public static readonly DependencyProperty DisplayProperty = DependencyProperty.Register("Display", typeof(FeatureTextBoxDisplay),
                                                                               typeof(FeatureTextBox_Unicode),
                                                                               new PropertyMetadata(null, OnFeatureSpecified));

        /// <summary>
        /// This one instance is assigned to Display in the constructor, and the callbacks use the
        /// field directly.
        /// </summary>
        FeatureTextBoxDisplay display = new FeatureTextBoxDisplay();
        public FeatureTextBoxDisplay Display
        {
            get { return GetValue(DisplayProperty) as FeatureTextBoxDisplay; }
            set { SetValue(DisplayProperty, value); }
        }

        public static readonly DependencyProperty FeatureProperty = DependencyProperty.Register("Feature", typeof(Feature),
                                                                                 typeof(FeatureTextBox_Unicode),
                                                                                 new PropertyMetadata(null, OnFeatureTextBox_Unicode));
        public Feature_String Feature
        {
            get { return GetValue(FeatureProperty) as Feature_String; }
            set { SetValue(FeatureProperty, value); }
        }

        // COMMON
        public static readonly DependencyProperty ToCutExtraCharsProperty = DependencyProperty.Register("ToCutExtraChars",
                                                                                typeof(bool),
                                                                                typeof(FeatureTextBox_Unicode),
                                                                                new PropertyMetadata(true, (obj, e) => {
                                                                                    // WPF does not call a property-changed callback for
                                                                                    // the default value. So display.ToCutExtraChars is
                                                                                    // set only after ToCutExtraChars is assigned a value
                                                                                    // different from its current one.
                                                                                    FeatureTextBox_Unicode usrCtrl = obj as FeatureTextBox_Unicode;
                                                                                    usrCtrl.display.ToCutExtraChars = (bool)e.NewValue;
                                                                                }));

        public bool ToCutExtraChars
        {
            get { return (bool)GetValue(ToCutExtraCharsProperty); }
            set { SetValue(ToCutExtraCharsProperty, value); }
        }

        public static void OnFeatureTextBox_Unicode(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            FeatureTextBox_Unicode usrCtrl = obj as FeatureTextBox_Unicode;
            if (usrCtrl.Feature != null)
            {
                // The job owner name is filled in with the current user's login name.
                if (usrCtrl.Feature.FeatureName == "JobJobOwnerName_LoginName_Admin" || usrCtrl.Feature.FeatureName== "JobJobOwnerName_LoginName_User")
                {
                    // If reading the user name or encoding it throws, the fixed text "UnknownUser"
                    // is encoded and stored instead.
                    try
                    {
                        usrCtrl.Feature.SetStringValue(Utilities.Base64Code(Environment.UserName)); // base64 
                    }
                    catch
                    {
                        usrCtrl.Feature.SetStringValue(Utilities.Base64Code("UnknownUser")); // base64
                    }
                }

                // The display is initialized after the job-owner value is stored, so it picks up
                // the login name.
                usrCtrl.display.InitializeTextBox(usrCtrl.Feature);
            }
            FeatureTextBoxBase.OnFeatureSpecified(obj, e);
        }

        /// <summary>
        /// The width defaults to 230 when the property is not set.
        /// </summary>
        public static readonly DependencyProperty TextWidthProperty = DependencyProperty.Register("TextWidth", typeof(double),
                                                                          typeof(FeatureTextBox_Unicode),
                                                                          new PropertyMetadata(230.0));
        public double TextWidth
        {
            get { return (double)GetValue(TextWidthProperty); }
            set { SetValue(TextWidthProperty, value); }
        }

        #endregion

        public FeatureTextBox_Unicode()
        {
            InitializeComponent();

            // The Bindings are defined in xaml file.
            this.DataContext = this;

            featureTextBox.GotFocus += textBox_GotFocus;

            this.Display = display;
            featureTextBox.DataContext = this;

            this.Display.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectionStart")
                {
                    // The caret is placed one character after the position the display reports.
                    // For example, a SelectionStart of 4 puts the caret at 5.
                    featureTextBox.SelectionStart = this.Display.SelectionStart + 1; // Following the Cursor position
                }
            };
        }

        public void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all on focus lets typing replace the whole value.
            featureTextBox.SelectAll();
        }
    }
}
