namespace PrinterExtension.Src.UsrCtrl
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Samples.Printing.PrinterExtension.Helpers;
    using Microsoft.Samples.Printing.PrinterExtension.Properties;
    using PrinterExtensionLibrary.AdditionalHelper;

    /// <summary>
    /// SpecifyJobOwnerName feature.
    /// </summary>
    public sealed partial class FeatureSpecifyJobOwnerName : FeatureControlBase
    {
        #region members
        /// <summary>
        /// Default Option
        /// </summary>
        static string DefaultOption = null;

        /// <summary>
        /// The listener attached to the current Feature
        /// </summary>
        private PropertyChangedEventHandler featureChanged;

        /// <summary>
        /// This is the pick-one feature for the features with String-value.
        /// </summary>
        public static readonly DependencyProperty FeatureProperty = DependencyProperty.Register(
            "Feature", typeof(Feature), typeof(FeatureSpecifyJobOwnerName), new PropertyMetadata(null, new PropertyChangedCallback(OnOptionChanged)));

        /// <summary>
        /// Options
        /// </summary>
        private static List<featureOption> Options = new List<featureOption>()
            {
                new featureOption(){optionName="LoginName", displayName= Resources.IDS_SPECIFYJOBOWNERNAMEUSER_LOGINNAME},
                new featureOption(){optionName="EnterName", displayName= Resources.IDS_SPECIFYJOBOWNERNAMEUSER_ENTERNAME},
            };
        #endregion

        /// <summary>
        /// Initializes a new instance of the FeatureControl_SpecifyJobOwnerName
        /// </summary>
        public FeatureSpecifyJobOwnerName()
        {
            // Required to initialize variables
            this.InitializeComponent();
            // The items are filled before the SelectionChanged handler is attached, so adding them
            // does not push a value into Feature.
            this.SetSpecifyJobOwnerName_UserOption();
            this.SpecifyJobOwnerName_User.SelectionChanged += new SelectionChangedEventHandler(this.SpecifyJobOwnerName_SelectionChanged);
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
        /// <param name="sender">CompuerName combobox</param>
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
        /// Sets all the Options for the SpecifyJobOwnerName Feature.
        /// </summary>
        private void SetSpecifyJobOwnerName_UserOption()
        {
            // The first entry, LoginName, is the fallback selection when the stored value is empty
            // or unknown.
            DefaultOption = Options[0].optionName;
            foreach (featureOption featureOption in Options)
            {
                ComboBoxItem item = new ComboBoxItem()
                {
                    Content = featureOption.displayName,
                    Tag = featureOption.optionName
                };

                SpecifyJobOwnerName_User.Items.Add(item);
            }
        }
        
        /// <summary>
        /// Handles the situation when the specifyJobOwnerName feature has been changed
        /// </summary>
        /// <param name="sender">instance of the class</param>
        /// <param name="e">event handler</param>
        private void SpecifyJobOwnerName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SpecifyJobOwnerName_User.SelectedIndex >= 0)
            {
                ComboBoxItem item = this.SpecifyJobOwnerName_User.SelectedItem as ComboBoxItem;
                // Comparing with the current value avoids writing the same string back. That write
                // would raise PropertyChanged and run the listener that reselects the item.
                if (this.Feature != null && item.Tag is string && item.Tag as string != this.Feature.StringValue)
                {
                    this.Feature.StringValue = item.Tag as string;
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
            FeatureSpecifyJobOwnerName usrCtrl = d as FeatureSpecifyJobOwnerName;
            Feature_String string_Value = e.NewValue as Feature_String;
            // The previous Feature's listener is removed, so only the current Feature updates
            // this ComboBox.
            if (e.OldValue is Feature_String)
            {
                (e.OldValue as Feature_String).PropertyChanged -= usrCtrl.featureChanged;
            }
            if (string_Value != null)
            {  
                //Search for the option in list 
                foreach (object item in usrCtrl.SpecifyJobOwnerName_User.Items)
                {
                    // An empty string, or a value that matches neither option name, selects the
                    // default item. The check is repeated for each item until the default is
                    // reached.
                    if (string_Value.StringValue == string.Empty || (string_Value.StringValue != Options[0].optionName && string_Value.StringValue != Options[1].optionName))
                    {
                        if ((item as ComboBoxItem).Tag as string == DefaultOption)
                        {
                            usrCtrl.SpecifyJobOwnerName_User.SelectedItem = item;
                            break;
                        }
                    }

                    // A value that matches an option's Tag selects that item directly.
                    if ((item as ComboBoxItem).Tag as string == string_Value.StringValue)
                    {
                        usrCtrl.SpecifyJobOwnerName_User.SelectedItem = item;
                        break;
                    }
                }

                PropertyChangedEventHandler h;
                // Use helper class to listen for changes to the Feature value
                //
                h = delegate(object sender, PropertyChangedEventArgs c)
                {
                    Feature_String f = (Feature_String)sender;

                    // Only StringValue changes are mirrored back into the selection. A value with
                    // no matching Tag leaves the current selection as it is.
                    if (c.PropertyName == "StringValue")
                    {
                        foreach (object item in usrCtrl.SpecifyJobOwnerName_User.Items)
                        {
                            if ((item as ComboBoxItem).Tag as string == f.StringValue)
                            {
                                usrCtrl.SpecifyJobOwnerName_User.SelectedItem = item;
                                break;
                            }
                        }
                    }
                };

                usrCtrl.featureChanged = h;
                string_Value.PropertyChanged += h;
            }
        }

        /// <summary>
        /// An option of the SpecifyJobOwnerName feature
        /// </summary>
        private class featureOption
        {
            /// <summary>
            /// Gets or sets the option name
            /// </summary>
            public string optionName { get; set; }

            /// <summary>
            /// Gets or sets the display name
            /// </summary>
            public string displayName { get; set; }
        }
    }
}
