using System;
using System.Globalization;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// Converts between millimetres and inches at the precision of the control's step.
    /// </summary>
    public class UnitsConvert
    {
        private const decimal MMPerInch = 25.4M;
        private int mmDecimals = 0;
        private int inchDecimals = 1;

        /// <summary>
        /// Millimetres keep as many decimals as the step shows; inches one more.
        /// </summary>
        public void SetDecimalInfo(decimal increment)
        {
            string[] parts = increment.ToString(CultureInfo.InvariantCulture).Split('.');
            this.mmDecimals = (parts.Length == 1) ? 0 : parts[1].TrimEnd('0').Length;
            this.inchDecimals = this.mmDecimals + 1;
        }

        /// <summary>
        /// Millimetres to inches, rounded half away from zero and kept inside the bounds, which
        /// are converted to inches and rounded inward.
        /// </summary>
        public decimal MMToInchWithFormat(decimal mm, decimal minMM, decimal maxMM)
        {
            decimal scale = Pow10(this.inchDecimals);
            decimal inch = Math.Round(mm / MMPerInch, this.inchDecimals, MidpointRounding.AwayFromZero);
            decimal minInch = Math.Ceiling(minMM / MMPerInch * scale) / scale;
            decimal maxInch = Math.Floor(maxMM / MMPerInch * scale) / scale;

            return Clamp(inch, minInch, maxInch);
        }

        /// <summary>
        /// Inches to millimetres, rounded half away from zero and kept inside the bounds.
        /// </summary>
        public decimal InchToMMWithFormat(decimal inch, decimal minMM, decimal maxMM)
        {
            decimal mm = Math.Round(inch * MMPerInch, this.mmDecimals, MidpointRounding.AwayFromZero);

            return Clamp(mm, minMM, maxMM);
        }

        private static decimal Pow10(int decimals)
        {
            decimal scale = 1;
            for (int i = 0; i < decimals; i++)
            {
                scale *= 10;
            }

            return scale;
        }

        private static decimal Clamp(decimal value, decimal min, decimal max)
        {
            return Math.Min(Math.Max(value, min), max);
        }
    }
}
