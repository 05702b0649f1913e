namespace PrinterExtension.Src.UsrCtrl
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Samples.Printing.PrinterExtension.Helpers;
    using Microsoft.Samples.Printing.PrinterExtension.Properties;
    using PrinterExtensionLibrary.AdditionalHelper;

    /// <summary>
    /// SystemFont feature.
    /// </summary>
    public sealed partial class FeatureSystemFont : FeatureControlBase
    {
        /// <summary>
        /// This is the pick-one feature for the features with String-value.
        /// </summary>
        public static readonly DependencyProperty FeatureProperty = DependencyProperty.Register(
            "Feature", typeof(Feature), typeof(FeatureSystemFont), new PropertyMetadata(null, new PropertyChangedCallback(OnOptionChanged)));
            
        /// <summary>
        /// Default system font
        /// </summary>
        private static string DefaultFont = null;

        /// <summary>
        /// The listener attached to the current Feature
        /// </summary>
        private PropertyChangedEventHandler featureChanged;
        
        /// <summary>
        /// Initializes a new instance of the FeatureControl_SystemFont
        /// </summary>
        public FeatureSystemFont()
        {
            // Required to initialize variables
            this.InitializeComponent();
            // Fonts are enumerated once per control instance. DefaultFont is static, so it keeps
            // whichever value the most recent enumeration set.
            this.GetSystemFont();
            this.SystemFont.SelectionChanged += new SelectionChangedEventHandler(this.SystemFont_SelectionChanged);
            // needed for dependency properties to refresh on load
            this.DataContext = this;
        }

        /// <summary>
        /// Gets or sets the Dependency Property FeatureProperty 
        /// </summary>
        public Feature_String Feature
        {
            get { return this.GetValue(FeatureProperty) as Feature_String; }
            set { this.SetValue(FeatureProperty, value); }
        }

        #region event Handling
        
        /// <summary>
        /// Handles the situation when a dropdown has been opened
        /// </summary>
        /// <param name="sender">systemFont combobox</param>
        /// <param name="e">event args</param>
        private void OnDropDownOpened(object sender, System.EventArgs e)
        {
            if ((sender as ComboBox).IsDropDownOpen)
            {
                Window.GetWindow(sender as ComboBox).Topmost = true;
                Window.GetWindow(sender as ComboBox).Topmost = false;
            }
        }
        #endregion

        #region private method
        
        /// <summary>
        /// Gets all the printer installed fonts,and set the combobox with all these font names.
        /// </summary>
        private void GetSystemFont()
        {
            FontHelper helper = new FontHelper();
            // The resource font name is converted to its current-locale form so it can be compared
            // with the enumerated names.
            string fontName = helper.GetCurrentLocaleFontName(Resources.IDS_DEFAULTWATERMARKFONT);
            foreach (string font  in helper.EnumFontNames())
            {
                ComboBoxItem fontItem = new ComboBoxItem()
                {
                    Content = font
                };

                SystemFont.Items.Add(fontItem);
                if (font == fontName)
                {
                    DefaultFont = font;
                }
            }

            // If the locale default font is not installed, the first listed font becomes the
            // default. With no fonts at all, DefaultFont stays null.
            if (DefaultFont == null && SystemFont.Items.Count > 0)
            {
                DefaultFont = (SystemFont.Items[0] as ComboBoxItem).Content as string;
            }
        }
               
        /// <summary>
        /// Handles the situation when the systemfont feature has been changed
        /// </summary>
        /// <param name="sender">instance of the class</param>
        /// <param name="e">event handler</param>
        private void SystemFont_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SystemFont.SelectedIndex >= 0)
            {
                ComboBoxItem item = this.SystemFont.SelectedItem as ComboBoxItem;

                // Update the Feature value
                if (this.Feature != null && item.Content is string && item.Content as string != this.Feature.StringValue)
                {
                    // Watermark font
                    this.Feature.StringValue = item.Content as string;
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets the selectedItem with the default item when the option is changed.
        /// </summary>
        /// <param name="d">instance of the class</param>
        /// <param name="e">event handler</param>
        private static void OnOptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FeatureSystemFont usrCtrl = d as FeatureSystemFont;
            Feature_String string_Value = e.NewValue as Feature_String;
            // The previous Feature's listener is removed, so only the current Feature changes the
            // font selection.
            if (e.OldValue is Feature_String)
            {
                (e.OldValue as Feature_String).PropertyChanged -= usrCtrl.featureChanged;
            }
            if (string_Value != null)
            {
                FontHelper fontHelper = new FontHelper();
                // The incoming value is rewritten in locale form before matching. This write can
                // raise PropertyChanged, but the listener is attached only below, so it does not
                // react to it.
                string_Value.StringValue = fontHelper.GetCurrentLocaleFontName(string_Value.StringValue);
                
                //Search for the option in list 
                foreach (object item in usrCtrl.SystemFont.Items)
                {
                    if ((item as ComboBoxItem).Content as string == string_Value.StringValue)
                    {
                        usrCtrl.SystemFont.SelectedItem = item;
                        break;
                    }
                }
                
                ComboBoxItem select = usrCtrl.SystemFont.SelectedItem as ComboBoxItem;
                
                //Not find, set the option to the default  
                if (string_Value.StringValue == string.Empty || select == null || select.Content as string != string_Value.StringValue)
                {
                    foreach (object item in usrCtrl.SystemFont.Items)
                    {
                        if ((item as ComboBoxItem).Content as string == DefaultFont)
                        {
                            usrCtrl.SystemFont.SelectedItem = item;
                            break;
                        }
                    }
                }

                PropertyChangedEventHandler propertyChanged = delegate(object sender, PropertyChangedEventArgs c)
                {
                    Feature_String f = (Feature_String)sender;

                    if (c.PropertyName == "StringValue")
                    {
                        foreach (object item in usrCtrl.SystemFont.Items)
                        {
                            // Each new value is converted to locale form before comparing, because
                            // the item texts come from the enumerated names.
                            if ((item as ComboBoxItem).Content as string == fontHelper.GetCurrentLocaleFontName(f.StringValue))
                            {
                                usrCtrl.SystemFont.SelectedItem = item;
                                break;
                            }
                        }
                    }
                };

                // Listen for changes to the Feature value
                usrCtrl.featureChanged = propertyChanged;
                string_Value.PropertyChanged += propertyChanged;
            }
        }
    }
}
