/*
 * Bridges two numeric printer features, stored in tenths of a millimetre, to bindable values shown
 * in millimetres or inches. Each side is wired up by its Initialize method, which keeps the
 * feature, derives millimetre limits and step by dividing by 10, sets the converter's decimals
 * from that step and seeds the precision, millimetre and inch values. The Display properties
 * return inches or millimetres according to IsInch. Writing them recomputes the other unit and
 * pushes the tenths value back into the feature through the Precision setter. Feature changes flow
 * the other way, through a subscribed handler that recomputes all three values and raises a change
 * for the matching Display property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Threading;

using PrinterExtensionLibrary;
using PrinterExtensionLibrary.AdditionalHelper;

namespace PrinterExtension.Src.UsrCtrl
{
    public class Display_UnitConvert : INotifyPropertyChanged
    {
        public UnitsConvert unitsConvert = new UnitsConvert();
        private UnitsConvert unitsConvertSide2 = new UnitsConvert();

        /// <summary>
        /// Every Display getter and setter reads this on each access, but setting it raises no
        /// PropertyChanged, so bound controls show the other unit only once they read the Display
        /// properties again.
        /// </summary>
        public bool IsInch { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// In this class it is called only from the feature handlers, for Value_Side1_Display and
        /// Value_Side2_Display.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyname)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// Rounds dDisplay to the number of decimals in the step dIncrement, but only for zero or
        /// one decimal. A step of 1 gives a whole number, and a step of 0.5 turns 12.34 into 12.3.
        /// A step such as 0.25 has two decimals, falls outside strFormat and returns dDisplay
        /// unchanged.
        /// </summary>
        private decimal doFormat(decimal dIncrement, decimal dDisplay)
        {
            int iCount = 0;
            string[] strFormat = { @"{0:0}", @"{0:0.0}" };

            // The invariant culture guarantees a '.' separator, so the text after it is the step's
            // decimals; decimal ToString keeps trailing zeros, so a step written as 1.0 counts one
            // decimal.
            List<string> strList = dIncrement.ToString(CultureInfo.InvariantCulture).Split('.').ToList();
            if (strList.Count == 1)
            {
                iCount = 0;
            }
            else
            {
                iCount = strList.ElementAt(1).Length;
            }

            if (iCount < strFormat.Length)
            {
                // string.Format and decimal.Parse both use the current culture, so the formatted
                // text parses back with the same separator it was written with.
                return decimal.Parse(string.Format(strFormat[iCount], dDisplay));
            }
            else
            {
                return dDisplay;
            }
        }

        #region Side1
        public decimal Value_Side1_MM { get; set; }
        public decimal Value_Side1_Inch { get; set; }

        // Value_Side1_MM 값 단위는 Millimeter이며 Print 값을 얻는데 1/10 하여야 함.
        // Value_Side1_Display 단위는 화면에서 Millimeter 또는 Inch Display 값에 대한 처리만을 위한 함수.
        // Precision 값 처리를 위해 단위변경 이전에 1차 수식처리

        // Side1
        private decimal _Value_Side1_Precision { get; set; }
        /// <summary>
        /// Holds the feature's raw value in tenths of a millimetre. The setter stores the backing
        /// field before writing FeatureSide1.Value, so if that write raises a Value change, the
        /// handler from InitializeSide1 finds the values equal and does not loop back. Any changed
        /// value assigned here needs FeatureSide1 to be set already.
        /// </summary>
        public decimal Value_Side1_Precision
        {
            get
            {
                return _Value_Side1_Precision;
            }
            set
            {
                if (Value_Side1_Precision != value)
                {
                    _Value_Side1_Precision = value;
                    FeatureSide1.Value = value;
                }
            }
        }

        /// <summary>
        /// Lower limit in millimetres, the feature's MinValue divided by 10, and also passed as the
        /// range for every side 1 conversion.
        /// </summary>
        public decimal Minimum_Side1 { get; set; }

        public decimal Maximum_Side1 { get; set; }

        private decimal _Increment_Side1 = 1;
        /// <summary>
        /// Step in millimetres; it sets the decimals used by doFormat and by unitsConvert, and the
        /// inch step is a tenth of it.
        /// </summary>
        private decimal Increment_Side1
        {
            get { return _Increment_Side1; }
            set
            {
                if (Increment_Side1 != value)
                {
                    _Increment_Side1 = value;
                }
            }
        }

        private PrinterExtensionLibrary.AdditionalHelper.Feature_Numeric FeatureSide1 { get; set; }
        /// <summary>
        /// Call this before any Display or Precision property is written; it always returns true.
        /// FeatureSide1 is stored first because the Precision assignment below writes back to it,
        /// and the values are seeded before the handler is attached.
        /// </summary>
        public bool InitializeSide1(PrinterExtensionLibrary.AdditionalHelper.Feature_Numeric Side1)
        {
            this.FeatureSide1 = Side1;

            // Example: MinValue 100, MaxValue 3000 and Multiple 10 give 10 mm, 300 mm and a 1 mm
            // step.
            Minimum_Side1 = Side1.MinValue / 10;
            Maximum_Side1 = Side1.MaxValue / 10;
            Increment_Side1 = Side1.Multiple / 10;
            // Side 1 converts with unitsConvert and side 2 with unitsConvertSide2, so each keeps
            // the decimals of its own step.
            unitsConvert.SetDecimalInfo(Increment_Side1);

            this.Value_Side1_Precision = Side1.Value;
            // Example: a feature value of 254 gives 25.4 mm here.
            this.Value_Side1_MM = Value_Side1_Precision / 10;
            this.Value_Side1_Inch = unitsConvert.MMToInchWithFormat(Value_Side1_MM, Minimum_Side1, Maximum_Side1);
            
            // Keeps this object in step when the feature changes elsewhere. The inequality check
            // skips changes that came from the Precision setter, and the event names
            // Value_Side1_Display because that is what bindings read.
            Side1.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Value")
                {
                    if (Value_Side1_Precision != Side1.Value)
                    {
                        Value_Side1_Precision = Side1.Value;
                        Value_Side1_MM = Value_Side1_Precision / 10;
                        Value_Side1_Inch = unitsConvert.MMToInchWithFormat(Value_Side1_MM, Minimum_Side1, Maximum_Side1);
                        OnPropertyChanged("Value_Side1_Display");
                    }
                }
            };

            return true;
        }

        #endregion

        #region Side2

        public decimal Value_Side2_MM { get; set; }
        public decimal Value_Side2_Inch { get; set; }

        // Value_Side2_MM 값 단위는 Millimeter이며 Print 값을 얻는데 1/10 하여야 함.
        // Value_Side2_Display 단위는 화면에서 Millimeter 또는 Inch Display 값에 대한 처리만을 위한 함수.
        // Precision 값 처리를 위해 단위변경 이전에 1차 수식처리

        // Side2
        private decimal _Value_Side2_Precision { get; set; }
        /// <summary>
        /// Same pattern as Value_Side1_Precision: the field is stored before FeatureSide2.Value is
        /// written, so the side 2 handler sees no difference.
        /// </summary>
        public decimal Value_Side2_Precision
        {
            get
            {
                return _Value_Side2_Precision;
            }
            set
            {
                if (Value_Side2_Precision != value)
                {
                    _Value_Side2_Precision = value;
                    FeatureSide2.Value = value;
                }
            }
        }

        public decimal Minimum_Side2 { get; set; }

        public decimal Maximum_Side2 { get; set; }

        private decimal _Increment_Side2 = 1;
        private decimal Increment_Side2
        {
            get { return _Increment_Side2; }
            set
            {
                if (Increment_Side2 != value)
                {
                    _Increment_Side2 = value;
                }
            }
        }

        private PrinterExtensionLibrary.AdditionalHelper.Feature_Numeric FeatureSide2 { get; set; }
        /// <summary>
        /// Same sequence as InitializeSide1, using side 2's fields and unitsConvertSide2.
        /// </summary>
        public bool InitializeSide2(PrinterExtensionLibrary.AdditionalHelper.Feature_Numeric Side2)
        {
            this.FeatureSide2 = Side2;

            Minimum_Side2 = Side2.MinValue / 10;
            Maximum_Side2 = Side2.MaxValue / 10;
            Increment_Side2 = Side2.Multiple / 10;
            unitsConvertSide2.SetDecimalInfo(Increment_Side2);

            this.Value_Side2_Precision = Side2.Value;
            this.Value_Side2_MM = Value_Side2_Precision / 10;
            this.Value_Side2_Inch = unitsConvertSide2.MMToInchWithFormat(Value_Side2_MM, Minimum_Side2, Maximum_Side2);

            // Side 2 counterpart of the side 1 handler, raising Value_Side2_Display.
            Side2.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Value")
                {
                    if (Value_Side2_Precision != Side2.Value)
                    {
                        Value_Side2_Precision = Side2.Value;
                        Value_Side2_MM = Value_Side2_Precision / 10;
                        Value_Side2_Inch = unitsConvertSide2.MMToInchWithFormat(Value_Side2_MM, Minimum_Side2, Maximum_Side2);
                        OnPropertyChanged("Value_Side2_Display");
                    }
                }
            };
            

            return true;
        }

        #endregion

        #region Side_Display

        /// <summary>
        /// Writing converts the entered value to the other unit and keeps the entered value as it
        /// is. It then multiplies the millimetres by 10 for Precision, which forwards a changed
        /// value to the feature, and raises no PropertyChanged itself.
        /// </summary>
        public decimal Value_Side1_Display
        {
            get
            {
                if (IsInch)
                {
                    return Value_Side1_Inch;
                }
                else
                {
                    return Value_Side1_MM;
                }
                
            }
            set
            {
                if (IsInch)
                {
                    // In inch mode the millimetres come from the converter, so Precision gets the
                    // converted millimetres times 10, not a value derived straight from the
                    // inches.
                    this.Value_Side1_MM = unitsConvert.InchToMMWithFormat(value, Minimum_Side1, Maximum_Side1);
                    this.Value_Side1_Inch = value;
                    this.Value_Side1_Precision = Value_Side1_MM * 10;
                }
                else
                {
                    this.Value_Side1_Inch = unitsConvert.MMToInchWithFormat(value, Minimum_Side1, Maximum_Side1);
                    this.Value_Side1_MM = value;
                    this.Value_Side1_Precision = Value_Side1_MM * 10;
                }
            }
        }

        /// <summary>
        /// In millimetres the limit is rounded to the step's decimals by doFormat; in inches the
        /// converter gets the limit itself together with the same range used for values.
        /// </summary>
        public decimal Minimum_Side1_Display 
        {
            get
            {
                if (IsInch)
                {
                    return unitsConvert.MMToInchWithFormat(Minimum_Side1, Minimum_Side1, Maximum_Side1);
                }
                else
                {
                    return doFormat(Increment_Side1, Minimum_Side1);
                }
            }
        }

        public decimal Maximum_Side1_Display 
        {
            get
            {
                if (IsInch)
                {
                    return unitsConvert.MMToInchWithFormat(Maximum_Side1, Minimum_Side1, Maximum_Side1);
                }
                else
                {
                    return doFormat(Increment_Side1, Maximum_Side1);
                }
            }
        }

        /// <summary>
        /// The inch step is a tenth of the millimetre step, so a 1 mm step gives 0.1.
        /// </summary>
        public decimal Increment_Side1_Display
        {
            get
            {
                if (IsInch)
                {
                    return Increment_Side1 / 10;
                }
                else
                {
                    return Increment_Side1;
                }
            }
        }

        /// <summary>
        /// Side 2 version of Value_Side1_Display, converting with unitsConvertSide2.
        /// </summary>
        public decimal Value_Side2_Display
        {
            get
            {
                if (IsInch)
                {
                    return Value_Side2_Inch;
                }
                else
                {
                    return Value_Side2_MM;
                }

            }
            set
            {
                if (IsInch)
                {
                    this.Value_Side2_MM = unitsConvertSide2.InchToMMWithFormat(value, Minimum_Side2, Maximum_Side2);
                    this.Value_Side2_Inch = value;
                    this.Value_Side2_Precision = Value_Side2_MM * 10;
                }
                else
                {
                    this.Value_Side2_Inch = unitsConvertSide2.MMToInchWithFormat(value, Minimum_Side2, Maximum_Side2);
                    this.Value_Side2_MM = value;
                    this.Value_Side2_Precision = Value_Side2_MM * 10;
                }
            }
        }

        /// <summary>
        /// Side 2 version of Minimum_Side1_Display, using Increment_Side2 and unitsConvertSide2.
        /// </summary>
        public decimal Minimum_Side2_Display
        {
            get
            {
                if (IsInch)
                {
                    return unitsConvertSide2.MMToInchWithFormat(Minimum_Side2, Minimum_Side2, Maximum_Side2);
                }
                else
                {
                    return doFormat(Increment_Side2, Minimum_Side2);
                }
            }
        }

        public decimal Maximum_Side2_Display
        {
            get
            {
                if (IsInch)
                {
                    return unitsConvertSide2.MMToInchWithFormat(Maximum_Side2, Minimum_Side2, Maximum_Side2);
                }
                else
                {
                    return doFormat(Increment_Side2, Maximum_Side2);
                }
            }
        }

        /// <summary>
        /// A tenth of Increment_Side2 in inch mode, for example 0.5 mm giving 0.05.
        /// </summary>
        public decimal Increment_Side2_Display
        {
            get
            {
                if (IsInch)
                {
                    return Increment_Side2 / 10;
                }
                else
                {
                    return Increment_Side2;
                }
            }
        }

        #endregion
    }
}
