/*
 * A WPF password control that edits a bound Feature_String through a FeaturePasswordDisplay kept
 * in the display field. PasswordBox.Password is not a dependency property and cannot be bound, so
 * the code keeps it in step in both directions. Assigning FeaturePassword initializes the display
 * and fills the box. Each edit copies the box into Value_Precision. A display change to
 * Value_Precision is pushed back into the box. PasswordBoxBorderStyleConverter picks the border
 * style by high-contrast mode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PrinterExtensionLibrary.AdditionalHelper;
using System;

namespace PrinterExtension.Src.UsrCtrl
{
    /// <summary>
    /// Interaction logic for FeaturePasswordBox.xaml
    /// </summary>
    public sealed partial class FeaturePasswordBox : FeatureTextBoxBase
    {
        #region Properties

        public static readonly DependencyProperty DisplayProperty = DependencyProperty.Register("Display", typeof(FeaturePasswordDisplay),
                                                                               typeof(FeaturePasswordBox),
                                                                               new PropertyMetadata(null, OnFeatureSpecified));

        /// <summary>
        /// This one instance is the one assigned to Display, and the handlers read the field
        /// directly.
        /// </summary>
        FeaturePasswordDisplay display = new FeaturePasswordDisplay();
        public FeaturePasswordDisplay Display
        {
            get { return GetValue(DisplayProperty) as FeaturePasswordDisplay; }
            set { SetValue(DisplayProperty, value); }
        }

        public static readonly DependencyProperty FeaturePasswordProperty = DependencyProperty.Register("FeaturePassword", typeof(Feature),
                                                                                 typeof(FeaturePasswordBox),
                                                                                 new PropertyMetadata(null, OnFeaturePassword));
        public Feature_String FeaturePassword
        {
            get { return GetValue(FeaturePasswordProperty) as Feature_String; }
            set { SetValue(FeaturePasswordProperty, value); }
        }
        
        public static void OnFeaturePassword(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            FeaturePasswordBox usrCtrl = obj as FeaturePasswordBox;
            if (usrCtrl.FeaturePassword != null)
            {
                usrCtrl.display.InitializePassword(usrCtrl.FeaturePassword);
                // The box starts with the display's value, which was just initialized from the
                // feature.
                usrCtrl.featurePasswordBox.Password = usrCtrl.display.Value_Precision; // setting up default of passwordBox
            }
            // The base class callback runs after the display is ready, for handling shared with
            // other text box controls.
            FeatureTextBoxBase.OnFeatureSpecified(obj, e);
        }

        #endregion

        public FeaturePasswordBox()
        {
            InitializeComponent();

            this.DataContext = this;

            featurePasswordBox.GotFocus += textBox_GotFocus;

            this.Display = display;
            featurePasswordBox.DataContext = this;
            featurePasswordBox.PasswordChanged += featurePasswordBox_PasswordChanged;

            // Raises change notifications for these display properties so the bindings defined in
            // XAML read them again now that Display is set.
            this.Display.OnPropertyChanged("ToolTipResKey_Display");
            this.Display.OnPropertyChanged("ImageResKey_Display");
            this.Display.OnPropertyChanged("DisplayName_Display"); 
            this.Display.OnPropertyChanged("RangeMax_Display");
            this.Display.PropertyChanged += (sender, e) =>
            {
                // The inequality check ends the loop: setting Password raises PasswordChanged,
                // which writes Value_Precision back, and that value is already equal.
                if (e.PropertyName == "Value_Precision" && featurePasswordBox.Password != this.Display.Value_Precision)
                    featurePasswordBox.Password = this.Display.Value_Precision;
            };
        }

        private void featurePasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            bool isValid = true;
            // Resets Display to the field instance on every edit, so it replaces any other object
            // assigned to Display.
            this.Display = display;
            foreach (char c in featurePasswordBox.Password)
            {
                // 0xD800 is where the UTF-16 surrogate range begins. Any character above it, such
                // as U+FF21, makes the whole password invalid, and the box reverts to the stored
                // Value_Precision. U+00E9 and 0xD800 itself pass.
                if (c > 0xD800)
                    isValid = false;
            }

            if (isValid == true)
                this.Display.Value_Precision = featurePasswordBox.Password;
            else
                featurePasswordBox.Password = this.Display.Value_Precision;
        }

        public void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all on focus lets typed input replace the whole password.
            featurePasswordBox.SelectAll();
        }
    }

    /// <summary>
    /// IValueConverter needed for the PasswordBox border, in High Contrast mode we can not
    /// simply Remove the border using a Style Setter, so we need to change the style applied
    /// slightly more drastically. Knowing that the Border is Visible in normal mode but invisible
    /// with high contrast we can use this to determine which style to apply.
    /// </summary>
    public class PasswordBoxBorderStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value is ignored; only the high-contrast state decides which application
            // resource key is returned.
            if (HighContrast.IsHighContrast)
                return System.Windows.Application.Current.Resources["PasswordBoxBorderBaseStyle"];
            else
                return System.Windows.Application.Current.Resources["PasswordBoxBorderStyle"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works in one direction only.
            throw new NotImplementedException();
        }
    }
}
