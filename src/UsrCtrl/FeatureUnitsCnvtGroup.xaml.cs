/*
 * A WPF user control edits the two numeric sides of a size, shown in millimetres or inches as set
 * by a pick-one units feature. Each side's Feature_Numeric is passed to a private
 * Display_UnitConvert, which holds the values the XAML binds to through the Display property. When
 * the units selection changes, a handler sets IsInch, swaps the unit text, resets the precision
 * values from the millimetre values, rebuilds both side labels and raises PropertyChanged for each
 * derived display value so the bindings read them again. IsInch is set first because every later
 * step reads it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Samples.Printing.PrinterExtension.Properties;
using PrinterExtensionLibrary.AdditionalHelper;

namespace PrinterExtension.Src.UsrCtrl
{
    /// <summary>
    ///     Interaction logic for FeatureUnitsCnvtGroup.xaml
    /// </summary>
    public partial class FeatureUnitsCnvtGroup : FeatureControlBase
    {
        #region Constructor
        public FeatureUnitsCnvtGroup()
        {
            this.InitializeComponent();
            this.DataContext = this;
            // Display points at the private instance, so the bindings and the InitializeSide1 and
            // InitializeSide2 calls work on the same object.
            this.Display = this.display;
            this.Side1.DataContext = this;
            this.Side2.DataContext = this;

            this.UnitsSwitch.SelectionChanged += delegate(object o, SelectionChangedEventArgs e)
                {
                    // Any option name other than "INCH" selects millimetres.
                    if (this.FeatureUnitsSwitch.SelectedOption.OptionName == "INCH")
                    {
                        this.display.IsInch = true;
                    }
                    else
                    {
                        this.display.IsInch = false;
                    }
                    this.ChangeUnitsString();

                    // The precision values are reset from millimetres times ten, so 210 mm gives
                    // 2100, whichever units were chosen.
                    this.display.Value_Side1_Precision = this.display.Value_Side1_MM * 10;
                    this.display.Value_Side2_Precision = this.display.Value_Side2_MM * 10;

                    // The labels are rebuilt after IsInch changes, so their minimum, maximum and
                    // unit mark appear in the new units.
                    this.ChangeSide1DisplayName();
                    this.ChangeSide2DisplayName();

                    // The property names are passed as strings, so renaming a Display_UnitConvert
                    // property means changing these names too.
                    this.display.OnPropertyChanged("Maximum_Side1_Display");
                    this.display.OnPropertyChanged("Minimum_Side1_Display");
                    this.display.OnPropertyChanged("Increment_Side1_Display");
                    this.display.OnPropertyChanged("Value_Side1_Display");

                    this.display.OnPropertyChanged("Maximum_Side2_Display");
                    this.display.OnPropertyChanged("Minimum_Side2_Display");
                    this.display.OnPropertyChanged("Increment_Side2_Display");
                    this.display.OnPropertyChanged("Value_Side2_Display");
                };
        }
        #endregion

        #region Private Method
        /// <summary>
        /// For each side, exactly one of the millimetre and inch text blocks is visible, and its
        /// text is reloaded from resources on each switch.
        /// </summary>
        private void ChangeUnitsString()
        {
            if (this.display.IsInch)
            {
                this.Side1_MM.Visibility = Visibility.Collapsed;
                this.Side1_Inch.Visibility = Visibility.Visible;
                this.Side1_Inch.Text = Resources.IDS_FEATURE_UNITSCNVTGROUP_INCH;

                this.Side2_MM.Visibility = Visibility.Collapsed;
                this.Side2_Inch.Visibility = Visibility.Visible;
                this.Side2_Inch.Text = Resources.IDS_FEATURE_UNITSCNVTGROUP_INCH;
            }
            else
            {
                this.Side1_Inch.Visibility = Visibility.Collapsed;
                this.Side1_MM.Visibility = Visibility.Visible;
                this.Side1_MM.Text = Resources.IDS_FEATURE_UNITSCNVTGROUP_MM;

                this.Side2_Inch.Visibility = Visibility.Collapsed;
                this.Side2_MM.Visibility = Visibility.Visible;
                this.Side2_MM.Text = Resources.IDS_FEATURE_UNITSCNVTGROUP_MM;
            }
        }

        /// <summary>
        /// The key is built from the feature name, so "PageWidth" looks up "IDS_TOOLTIP_PAGEWIDTH";
        /// ResourceManager.GetString returns null for a missing key, which leaves the element
        /// without a tooltip.
        /// </summary>
        private string ToolTipString(string FeatureName)
        {
            string idsToolTip = "IDS_TOOLTIP_" + FeatureName.ToUpper();
            return Resources.ResourceManager.GetString(idsToolTip);
        }

        private void ChangeSide1DisplayName()
        {
            if (this.FeatureSide1 != null)
            {
                if (this.display.IsInch)
                {
                    // DisplayName is used as a composite format string, with the minimum as {0},
                    // the maximum as {1} and the unit mark as {2}; in inches that mark is a double
                    // quote.
                    this.Side1_Label.Text = String.Format(this.FeatureSide1.DisplayName, this.display.Minimum_Side1_Display, this.display.Maximum_Side1_Display, "\"");
                }
                else
                {
                    this.Side1_Label.Text = String.Format(this.FeatureSide1.DisplayName, this.display.Minimum_Side1_Display, this.display.Maximum_Side1_Display, "mm");
                }
                // The label and the input control share one tooltip.
                this.Side1_Label.ToolTip = ToolTipString(this.FeatureSide1.FeatureName);
                this.Side1.ToolTip = ToolTipString(this.FeatureSide1.FeatureName);
            }
        }

        /// <summary>
        /// Same steps as ChangeSide1DisplayName, using the second side's feature, bounds and
        /// controls.
        /// </summary>
        private void ChangeSide2DisplayName()
        {
            if (this.FeatureSide2 != null)
            {
                if (this.display.IsInch)
                {
                    this.Side2_Label.Text = String.Format(this.FeatureSide2.DisplayName, this.display.Minimum_Side2_Display, this.display.Maximum_Side2_Display, "\"");
                }
                else
                {
                    this.Side2_Label.Text = String.Format(this.FeatureSide2.DisplayName, this.display.Minimum_Side2_Display, this.display.Maximum_Side2_Display, "mm");
                }
                this.Side2_Label.ToolTip = ToolTipString(this.FeatureSide2.FeatureName);
                this.Side2.ToolTip = ToolTipString(this.FeatureSide2.FeatureName);
            }
        }
        #endregion

        #region DependencyProperty
        public Feature_PickOne FeatureUnitsSwitch
        {
            get
            {
                return this.GetValue(FeatureUnitsSwitchProperty) as Feature_PickOne;
            }
            set
            {
                this.SetValue(FeatureUnitsSwitchProperty, value);
            }
        }

        /// <summary>
        /// The property is registered as Feature, and the getter casts to Feature_PickOne; the base
        /// class callback handles the assignment.
        /// </summary>
        public static readonly DependencyProperty FeatureUnitsSwitchProperty = DependencyProperty.Register(
        "FeatureUnitsSwitch", typeof(Feature), typeof(FeatureUnitsCnvtGroup),
                new PropertyMetadata(null, FeatureControlBase.OnFeatureSpecified));


        public Feature_Numeric FeatureSide1
        {
            get
            {
                return this.GetValue(FeatureSide1Property) as Feature_Numeric;
            }
            set
            {
                this.SetValue(FeatureSide1Property, value);
            }
        }

        public static readonly DependencyProperty FeatureSide1Property = DependencyProperty.Register(
        "FeatureSide1", typeof(Feature), typeof(FeatureUnitsCnvtGroup),
                new PropertyMetadata(null, OnFeatureSpecifiedSide1));


        /// <summary>
        /// The side's limits and value are loaded into display before the base callback runs, and
        /// assigning null skips both steps.
        /// </summary>
        protected static void OnFeatureSpecifiedSide1(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            FeatureUnitsCnvtGroup usrCtrl = obj as FeatureUnitsCnvtGroup;
            if (usrCtrl.FeatureSide1 != null)
            {
                usrCtrl.display.InitializeSide1(usrCtrl.FeatureSide1);

                OnFeatureSpecified(obj, e);
            }
        }
        
        public Feature_Numeric FeatureSide2
        {
            get
            {
                return this.GetValue(FeatureSide2Property) as Feature_Numeric;
            }
            set
            {
                this.SetValue(FeatureSide2Property, value);
            }
        }

        public static readonly DependencyProperty FeatureSide2Property = DependencyProperty.Register(
        "FeatureSide2", typeof(Feature), typeof(FeatureUnitsCnvtGroup),
                new PropertyMetadata(null, OnFeatureSpecifiedSide2));


        /// <summary>
        /// Mirrors OnFeatureSpecifiedSide1, loading the second side into display before the base
        /// callback runs.
        /// </summary>
        protected static void OnFeatureSpecifiedSide2(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            FeatureUnitsCnvtGroup usrCtrl = obj as FeatureUnitsCnvtGroup;
            if (usrCtrl.FeatureSide2 != null)
            {
                usrCtrl.display.InitializeSide2(usrCtrl.FeatureSide2);

                OnFeatureSpecified(obj, e);
            }
        }

        /// <summary>
        /// The Display property shares the base class callback used for the feature properties.
        /// </summary>
        public static readonly DependencyProperty DisplayProperty = DependencyProperty.Register(
        "Display", typeof(Display_UnitConvert), typeof(FeatureUnitsCnvtGroup),
        new PropertyMetadata(null, FeatureControlBase.OnFeatureSpecified));


        public Display_UnitConvert Display
        {
            get
            {
                return this.GetValue(DisplayProperty) as Display_UnitConvert;
            }
            set
            {
                this.SetValue(DisplayProperty, value);
            }
        }

        /// <summary>
        /// Created along with the control, so it exists before any feature callback calls
        /// InitializeSide1 or InitializeSide2 on it.
        /// </summary>
        private Display_UnitConvert display = new Display_UnitConvert();
        #endregion

        /// <summary>
        /// When the drop-down opens, setting Topmost on the owning window to true and then false
        /// brings that window to the front without leaving it always on top.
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
}
