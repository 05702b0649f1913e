/*
 * Presents a numeric printer feature, whose raw value is ten times its millimetre value, as whole
 * millimetres or as inches, chosen by IsInch. Initialize must run first: it keeps the feature,
 * divides its bounds and step by 10, seeds the converted values and subscribes to the feature's
 * "Value" changes. Value_Precision holds the raw value and writes it back to the feature, while
 * Value_MM and Value_Inch are kept in step with it. Value_Display reads or writes whichever unit
 * IsInch selects.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PrinterExtension.Src;

using PrinterExtensionLibrary.AdditionalHelper;

namespace PrinterExtension.Src.UsrCtrl
{
    public class Display_UnitConvertSingle : INotifyPropertyChanged
    {
        public UnitsConvert unitsConvert = new UnitsConvert();

        /// <summary>
        /// A plain auto-property that raises no change event, so switching units does not by itself
        /// refresh bound displays.
        /// </summary>
        public bool IsInch { get; set; }

        /// <summary>
        /// INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }

        public decimal Value_MM { get; set; }

        public decimal Value_Inch { get; set; }
        private decimal _Value_Precision { get; set; }
        public decimal Value_Precision
        {
            get => _Value_Precision;
            set
            {
                // Writes go straight to FeatureNumericValue, so this setter needs Initialize to
                // have run. The equality check stops an unchanged value from being pushed back to
                // the feature.
                if (Value_Precision != value)
                {
                    _Value_Precision = value;
                    FeatureNumericValue.Value = value;
                }
            }
        }
        public decimal Minimum { get; set; }

        public decimal Maximum { get; set; }


        private decimal _Increment = 1;
        private decimal Increment
        {
            get { return _Increment; }
            set
            {
                if (Increment != value)
                {
                    _Increment = value;
                }
            }
        }
        private Feature_Numeric FeatureNumericValue { get; set; }

        public bool Initialize(Feature_Numeric NumericValue)
        {
            FeatureNumericValue = NumericValue;

            //mm convert unit機制
            this.Minimum = NumericValue.MinValue / 10;
            this.Maximum = NumericValue.MaxValue / 10;
            // For example, a Multiple of 10 gives a step of 1. It must reach SetDecimalInfo before
            // any conversion below uses unitsConvert.
            this.Increment = (NumericValue.Multiple / 10);
            unitsConvert.SetDecimalInfo(Increment);
            this.Value_Precision = NumericValue.Value;
            // Convert.ToInt32 rounds halves to even, so a raw 255 becomes 26 mm and a raw 245
            // becomes 24 mm.
            this.Value_MM = Convert.ToInt32(Value_Precision / 10);
            this.Value_Inch = unitsConvert.MMToInchWithFormat(Value_MM, Minimum, Maximum);

            NumericValue.PropertyChanged +=
                new PropertyChangedEventHandler((sender, e) =>
                {
                    if (e.PropertyName == "Value")
                    {
                        // A change made through Value_Display has already set Value_Precision to
                        // the feature's new value. This check skips that echo, so the values are
                        // not converted a second time.
                        if (Value_Precision != NumericValue.Value)
                        {
                            Value_Precision = NumericValue.Value;
                            Value_MM = Convert.ToInt32(Value_Precision / 10);
                            Value_Inch = unitsConvert.MMToInchWithFormat(Value_MM, Minimum, Maximum);
                            // Only Value_Display is announced, because bindings read that property
                            // and not the backing values.
                            OnPropertyChanged("Value_Display");
                        }
                    }
                });

            return true;
        }
        public decimal Value_Display
        {
            get
            {
                if (IsInch)
                {
                    return Value_Inch;
                }
                else
                {
                    return Value_MM;
                }
            }
            set
            {
                if (IsInch)
                {
                    Value_Inch = value;
                    Value_MM = Convert.ToInt32(unitsConvert.InchToMMWithFormat(value, Minimum, Maximum));
                    // Precision comes from converting the inch value scaled by ten against bounds
                    // scaled the same way. This keeps tenth-level detail that Value_MM times 10
                    // would lose.
                    Value_Precision = unitsConvert.InchToMMWithFormat(Value_Inch * 10, Minimum * 10, Maximum * 10);
                }
                else
                {
                    Value_Inch = unitsConvert.MMToInchWithFormat(value, Minimum, Maximum);
                    Value_MM = Convert.ToInt32(value);
                    // In millimetres the precision is the whole-mm value times ten, e.g. 25
                    // becomes 250.
                    Value_Precision = Value_MM * 10;
                }
            }
        }


        public decimal Minimum_Display
        {
            get
            {
                if (IsInch)
                {
                    // The converter takes the bounds as its limits even when converting a bound
                    // itself.
                    return unitsConvert.MMToInchWithFormat(Minimum, Minimum, Maximum);
                }
                else
                {
                    return Minimum;
                }
            }
        }

        public decimal Maximum_Display
        {
            get
            {
                if (IsInch)
                {
                    return unitsConvert.MMToInchWithFormat(Maximum, Minimum, Maximum);
                }
                else
                {
                    return Maximum;
                }
            }
        }


        public decimal Increment_Display
        {
            get
            {
                if (IsInch)
                {
                    // In inches the step is fixed at 0.1, whatever the feature's Multiple.
                    return 0.1M;
                }
                else
                {
                    return Increment;
                }
            }
        }
    }
}
