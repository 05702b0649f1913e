/*
 * A WPF control pairs a pick-one units feature with a numeric feature and shows the numeric value
 * in inches or millimetres. A single Display_UnitConvertSingle instance holds the values, and the
 * XAML binds to it through the Display property. Setting FeatureNumericValue initializes that
 * display. Each units selection change then sets the inch flag, swaps the unit label, recomputes
 * the precision value, rebuilds the label text and raises change notifications for the bound
 * display properties. UpdownButton is a repeat button that counts the clicks within one press.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PrinterExtensionLibrary.AdditionalHelper;
using Microsoft.Samples.Printing.PrinterExtension.Properties;
using System.ComponentModel;

namespace PrinterExtension.Src.UsrCtrl
{
    /// <summary>
    /// Interaction logic for FeatureUnitsCnvtSingle.xaml
    /// </summary>
    public partial class FeatureUnitsCnvtSingle : FeatureControlBase
    {
        /// <summary>
        /// One display object is created per control and is never replaced; the units handler and
        /// the dependency property callback both mutate this same instance.
        /// </summary>
        private Display_UnitConvertSingle display = new Display_UnitConvertSingle();
        /// <summary>
        /// Construction.
        /// </summary>
        public FeatureUnitsCnvtSingle()
        {
            // InitializeComponent must run first, because the named elements used below, such as
            // NumericValue and UnitsSwitch, only exist after it.
            this.InitializeComponent();
            //
            // Set the data context.
            //
            this.DataContext = this;
            //
            // Get display.
            //
            this.Display = this.display;
            // Sets the data context on the numeric element explicitly as well, so its bindings
            // resolve against this control.
            this.NumericValue.DataContext = this;
            //
            // Handle UI.
            //
            this.UnitsSwitch.SelectionChanged += (o, e) =>
            {

                // Only the exact, case-sensitive option name "INCH" selects inches; every other
                // option name is treated as millimetres.
                if (this.FeatureUnitsSwitch.SelectedOption.OptionName == "INCH")
                {
                    this.display.IsInch = true;
                }
                else
                {
                    this.display.IsInch = false;
                }

                // IsInch is set before this call and the later ones, because each of them reads
                // the flag.
                this.ChangeUnitsString();
                if (this.display.IsInch)
                {
                    // In inch mode, the inch value and both limits are each multiplied by ten
                    // before the conversion call; the display's own helper computes the result.
                    this.display.Value_Precision = this.display.unitsConvert.InchToMMWithFormat(this.display.Value_Inch * 10, this.display.Minimum * 10, this.display.Maximum * 10);
                }
                else
                {
                    // In millimetre mode, no conversion happens; the precision value is the
                    // millimetre value scaled by ten.
                    this.display.Value_Precision = this.display.Value_MM * 10;
                }

                this.ChangeDisplayName();
                // These notifications come last, so that bindings re-read the display strings only
                // after the flag and the precision value have changed.
                this.display.OnPropertyChanged("Maximum_Display");
                this.display.OnPropertyChanged("Minimum_Display");
                this.display.OnPropertyChanged("Increment_Display");
                this.display.OnPropertyChanged("Value_Display");
            };
        }

        /// <summary>
        /// Only one of the two unit labels is visible at a time, and its text comes from the
        /// resource strings.
        /// </summary>
        private void ChangeUnitsString()
        {
            if (this.display.IsInch)
            {
                this.Units_MM.Visibility = Visibility.Collapsed;
                this.Units_Inch.Visibility = Visibility.Visible;
                this.Units_Inch.Text = Resources.IDS_FEATURE_UNITSCNVTGROUP_INCH;
            }
            else
            {
                this.Units_Inch.Visibility = Visibility.Collapsed;
                this.Units_MM.Visibility = Visibility.Visible;
                this.Units_MM.Text = Resources.IDS_FEATURE_UNITSCNVTGROUP_MM;
            }
        }

        /// <summary>
        /// Tooltip.
        /// </summary>
        private string ToolTipString(string FeatureName)
        {
            // The resource key is built from the feature name in upper case; for example, a
            // feature named "Scale" looks up "IDS_TOOLTIP_SCALE". GetString returns null when no
            // such key exists, which leaves the control without a tooltip.
            string token = "IDS_TOOLTIP_" + FeatureName.ToUpper();
            return Resources.ResourceManager.GetString(token);
        }

        private void ChangeDisplayName()
        {
            if (this.FeatureNumericValue != null)
            {
                if (this.display.IsInch)
                {
                    // The feature's DisplayName is used as a format string: {0} receives the
                    // minimum, {1} the maximum and {2} the unit suffix, which is a double-quote
                    // mark in inch mode.
                    this.NumericLabel.Text = string.Format(this.FeatureNumericValue.DisplayName, display.Minimum_Display, display.Maximum_Display, " \"");
                }
                else
                {
                    this.NumericLabel.Text = string.Format(this.FeatureNumericValue.DisplayName, display.Minimum_Display, display.Maximum_Display, " mm");
                }
                //
                // Tooltip.
                //
                this.NumericLabel.ToolTip = this.ToolTipString(this.FeatureNumericValue.FeatureName);
                this.NumericValue.ToolTip = this.ToolTipString(this.FeatureNumericValue.FeatureName);
            }
        }

        #region Public Dependency Properties
        /// <summary>
        /// The dependency property for the unit switch.
        /// </summary>
        public static readonly DependencyProperty FeatureUnitsSwitchProperty =
            DependencyProperty.Register("FeatureUnitsSwitch", typeof(Feature), typeof(FeatureUnitsCnvtSingle),
                                        new PropertyMetadata(null, FeatureUnitsCnvtSingle.OnFeatureSpecified));

        /// <summary>
        /// Feature UnitsSwitch.
        /// </summary>
        public Feature_PickOne FeatureUnitsSwitch
        {
            // The property is registered as Feature, so the getter returns null when the stored
            // object is not a Feature_PickOne.
            get { return this.GetValue(FeatureUnitsSwitchProperty) as Feature_PickOne; }
            set { this.SetValue(FeatureUnitsSwitchProperty, value); }
        }

        /// <summary>
        /// The dependency property for the numeric value feature.
        /// </summary>
        public static readonly DependencyProperty FeatureNumericValueProperty =
            DependencyProperty.Register("FeatureNumericValue", typeof(Feature), typeof(FeatureUnitsCnvtSingle),
                                        new PropertyMetadata(null,
                                            FeatureUnitsCnvtSingle.OnFeatureSpecifiedNumericValue));

        /// <summary>
        /// Feature Numeric.
        /// </summary>
        public Feature_Numeric FeatureNumericValue
        {
            get { return this.GetValue(FeatureUnitsCnvtSingle.FeatureNumericValueProperty) as Feature_Numeric; }
            set { this.SetValue(FeatureUnitsCnvtSingle.FeatureNumericValueProperty, value); }
        }

        /// <summary>
        /// Event handler for numeric value feature.
        /// </summary>
        protected static void OnFeatureSpecifiedNumericValue(DependencyObject obj,
                                                          DependencyPropertyChangedEventArgs e)
        {
            // The display is initialized from the numeric feature before the shared base handler
            // runs; nothing happens when the new value is null.
            FeatureUnitsCnvtSingle ctrl = obj as FeatureUnitsCnvtSingle;
            if (ctrl.FeatureNumericValue != null)
            {
                ctrl.display.Initialize(ctrl.FeatureNumericValue);
                FeatureControlBase.OnFeatureSpecified(obj, e);
            }
        }


        /// <summary>
        /// The dependency property for the display.
        /// </summary>
        public static readonly DependencyProperty DisplayProperty =
            DependencyProperty.Register("Display", typeof(Display_UnitConvertSingle), typeof(FeatureUnitsCnvtSingle),
                                        new PropertyMetadata(null,
                                            FeatureControlBase.OnFeatureSpecified));

        /// <summary>
        /// Display.
        /// </summary>
        public Display_UnitConvertSingle Display
        {
            get { return this.GetValue(FeatureUnitsCnvtSingle.DisplayProperty) as Display_UnitConvertSingle; }
            set { this.SetValue(FeatureUnitsCnvtSingle.DisplayProperty, value); }
        }
        #endregion

        /// <summary>
        /// When the drop-down is open, the owning window is raised above other windows and then
        /// unpinned right away, so it does not stay topmost.
        /// </summary>
        private void OnDropDownOpened(object sender, EventArgs e)
        {
            if ((sender as ComboBox).IsDropDownOpen)
            {
                Window.GetWindow(sender as ComboBox).Topmost = true;
                Window.GetWindow(sender as ComboBox).Topmost = false;
            }
        }
    }

    public class UpdownButton : RepeatButton
    {
        /// <summary>
        /// Counts OnClick calls, including repeats, since the button was last released.
        /// </summary>
        public uint Clicks { get; private set; }

        public UpdownButton()
        {
            Clicks = 0;
        }

        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            // Clicks resets to zero on release, so each new press starts counting from zero.
            if ((bool)e.NewValue == false)
            {
                Clicks = 0;
            }
            base.OnIsPressedChanged(e);
            // Focus is taken on every pressed-state change, both on press and on release.
            this.Focus();
        }

        protected override void OnClick()
        {
            Clicks++;
            base.OnClick();
        }
    }
}
