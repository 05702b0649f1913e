namespace PrinterExtension.Src.UsrCtrl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Samples.Printing.PrinterExtension.Properties;
    using PrinterExtensionLibrary.AdditionalHelper;

    /// <summary>
    /// Graphic Type and the corresponding message
    /// </summary>
    public sealed partial class FeatureComboBoxOptionDescription : FeatureControlBase
    {
        /// <summary>
        /// Option of Feature_ColorMode
        /// </summary>
        private static Option_PickOne colorModeOption;

        /// <summary>
        /// Initializes a new instance of the FeatureComboBoxOptionDescription class
        /// </summary>
        public FeatureComboBoxOptionDescription()
        {
            // InitializeComponent must run before anything touches the ComboBox declared in the
            // XAML, because that element only exists after the markup is loaded.
            this.InitializeComponent();

            // needed for dependency properties to refresh on load
            this.DataContext = this;
        }
        
        /// <summary>
        /// Handles the situation when the option has been changed
        /// </summary>
        /// <param name="obj">instance of the class</param>
        /// <param name="e">event handler</param>
        public void com_SelectinonChanged(object obj, EventArgs e)
        {
            // The cast throws if the handler is attached to anything other than a ComboBox; the
            // local is not used afterwards.
            ComboBox com = (ComboBox)obj; 
            //Graphic Type changed, OptionMsg updated with the new type
            if (this.Feature.SelectedOption.OptionName.ToString() == "GraphicsStandard")
            {
                // colorModeOption is static, so it holds the last value assigned by any instance
                // of this control. While it is null, before ColorModeOption has been set, the
                // second message is shown.
                if (colorModeOption != null && colorModeOption.OptionName == "Color")
                {
                    // Only GraphicsStandard has a text that depends on colour mode. Any mode name
                    // other than "Color" gets the second message.
                    this.Feature.OptionMsg = Resources.IDS_GRAPHICTYPE_STANDARDMSG;
                }
                else
                {
                    this.Feature.OptionMsg = Resources.IDS_GRAPHICTYPE_WBSTANDARDMSG;
                }
            }
            else if (this.Feature.SelectedOption.OptionName.ToString() == "GraphicsPhoto")
            {
                // The remaining graphics types map one to one to fixed messages. An option name
                // that matches none of them leaves OptionMsg unchanged.
                this.Feature.OptionMsg = Resources.IDS_GRAPHICTYPE_PHOTOMSG;
            }
            else if (this.Feature.SelectedOption.OptionName.ToString() == "GraphicsDesign")
            {
                this.Feature.OptionMsg = Resources.IDS_GRAPHICTYPE_DESIGNMSG;
            }
            else if (this.Feature.SelectedOption.OptionName.ToString() == "GraphicsCAD")
            {
                this.Feature.OptionMsg = Resources.IDS_GRAPHICTYPE_CADMSG;
            }
            else if (this.Feature.SelectedOption.OptionName.ToString() == "GraphicsChangeColor")
            {
                this.Feature.OptionMsg = Resources.IDS_GRAPHICTYPE_COLORCHANGEMSG;
            }
            else if (this.Feature.SelectedOption.OptionName.ToString() == "GraphicsDrawLine")
            {
                this.Feature.OptionMsg = Resources.IDS_GRAPHICTYPE_DRAWLINEMSG;
            }
        }
        
        /// <summary>
        /// This is the pick-one feature for the features with String-value. 
        /// This class doesn't set/get the String object directly. All the set/get is made in property FeatureProperty_GraphicType.
        /// This is the property to be used in XML to initiate this control.
        /// </summary>
       public static readonly DependencyProperty FeatureProperty = DependencyProperty.Register(
            "Feature", typeof(Feature), typeof(FeatureComboBoxOptionDescription), new PropertyMetadata(null, new PropertyChangedCallback(FeatureControlBase.OnFeatureSpecified)));
        
        /// <summary>
        /// Gets or sets the Dependency Property FeatureProperty 
        /// </summary>
        public Feature_PickOne Feature
        {
            get { return this.GetValue(FeatureProperty) as Feature_PickOne; }
            set { this.SetValue(FeatureProperty, value); }
        }

        /// <summary>
        /// This is the pick-one feature for the features with String-value. 
        /// This class doesn't set/get the String object directly. All the set/get is made in property ColorModeOptionProperty.
        /// This is the property to be used in XML to initiate this control.
        /// </summary>
        public static readonly DependencyProperty ColorModeOptionProperty = DependencyProperty.Register(
           "ColorModeOption", typeof(Option_PickOne), typeof(FeatureComboBoxOptionDescription), new PropertyMetadata(null, new PropertyChangedCallback(OnOptionPropertyChanged)));

        /// <summary>
        /// Gets or sets the Dependency Property ColorModeOptionProperty 
        /// </summary>
        public Option_PickOne ColorModeOption
        {
            get { return this.GetValue(ColorModeOptionProperty) as Option_PickOne; }
            set { this.SetValue(ColorModeOptionProperty, value); }
        }

        /// <summary>
        /// Sets the OptionMsg with the option of colormode when FeatureProperty_GraphicType_OptionMsg is specified.
        /// </summary>
        /// <param name="obj">instance of the class</param>
        /// <param name="e">event handler</param>
        private static void OnOptionPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            FeatureComboBoxOptionDescription usrCtrl = obj as FeatureComboBoxOptionDescription;
            // The static field is overwritten before the null check, so a new colour mode is
            // remembered even when no Feature has been set yet.
            colorModeOption = e.NewValue as Option_PickOne;
            // Feature may not be bound yet, since the two dependency properties can be set in
            // either order. In that case the message is refreshed by the next selection change
            // instead.
            if (usrCtrl.Feature != null)
            {
                //Set the OptionMsg with the option of colormode
                if (usrCtrl.Feature.SelectedOption.OptionName.ToString() == "GraphicsStandard")
                {
                    // A null NewValue leaves colorModeOption null, which shows the second message.
                    if (colorModeOption != null && colorModeOption.OptionName == "Color")
                    {
                        usrCtrl.Feature.OptionMsg = Resources.IDS_GRAPHICTYPE_STANDARDMSG;
                    }
                    else
                    {
                        usrCtrl.Feature.OptionMsg = Resources.IDS_GRAPHICTYPE_WBSTANDARDMSG;
                    }
                }
            }
        }
        
        /// <summary>
        /// Handles the situation when a dropdown has been opened
        /// </summary>
        /// <param name="sender">instance of the class</param>
        /// <param name="e">event handler</param>
        private void OnDropDownOpened(object sender, EventArgs e)
        {
            if ((sender as ComboBox).IsDropDownOpen)
            {
                // Setting Topmost to true and then straight back to false brings the dialog window
                // to the front, so the opened dropdown is not hidden behind other windows.
                // GetWindow returns null if the control is not hosted in a Window.
                Window.GetWindow(sender as ComboBox).Topmost = true;
                Window.GetWindow(sender as ComboBox).Topmost = false;
            }
        }
    }
}
