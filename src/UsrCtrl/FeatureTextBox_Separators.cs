namespace PrinterExtension.Src.UsrCtrl
{
    using System.Windows;
    using System.Windows.Controls;
    using PrinterExtensionLibrary.AdditionalHelper;

    /// <summary>
    /// string_SeparatorString feature.
    /// </summary>
    public sealed partial class FeatureTextBox_Separators : FeatureTextBoxBase
    {
        /// <summary>
        /// This is the string_SeparatorString feature for the features with String-value.
        /// </summary>
        public static readonly DependencyProperty FeatureProperty = DependencyProperty.Register(
            "Feature", typeof(Feature), typeof(FeatureTextBox_Separators), new PropertyMetadata(null, new PropertyChangedCallback(FeatureTextBoxBase.OnFeatureSpecified)));
        
        /// <summary>
        /// This is the TextWidth In string_SeparatorString.
        /// </summary>
        public static readonly DependencyProperty TextWidthProperty = DependencyProperty.Register(
                "TextWidth", typeof(double), typeof(FeatureTextBox_Separators), new PropertyMetadata(230.0));
        
        /// <summary>
        /// Initializes a new instance of the FeatureTextBox_Separators
        /// </summary>
        public FeatureTextBox_Separators()
        {
            // Required to initialize variables
            this.InitializeComponent();
            // needed for dependency properties to refresh on load
            this.DataContext = this;
            this.featureTextBox.GotFocus += new RoutedEventHandler(this.textBox_GotFocus);
        }

        /// <summary>
        /// Gets or sets the Dependency Property FeatureProperty .
        /// </summary>
        public Feature_SeparatorString Feature
        {
            get { return this.GetValue(FeatureProperty) as Feature_SeparatorString; }
            set { this.SetValue(FeatureProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Dependency Property TextWidthProperty .
        /// </summary>
        public double TextWidth
        {
            // The default width is 230.0 when TextWidth is not set.
            get { return (double)this.GetValue(TextWidthProperty); }
            set { this.SetValue(TextWidthProperty, value); }
        }

        /// <summary>
        /// Occurs when the GotFocus is triggered, and selects all text in the element.
        /// </summary>
        /// <param name="sender">instance of the sender</param>
        /// <param name="e">event handler</param>
        public void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // All text is selected on focus, so typing replaces the whole separator string instead
            // of inserting into it.
            this.featureTextBox.SelectAll();
        }
    }
}
