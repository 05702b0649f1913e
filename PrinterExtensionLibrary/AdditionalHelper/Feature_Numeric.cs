using Microsoft.Samples.Printing.PrinterExtension.Properties;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// Integer parameter with its bounds and step.
    /// </summary>
    public class Feature_Numeric : Feature
    {
        private decimal value;

        /// <summary>
        /// Current value. Setting it writes the ticket and notifies.
        /// </summary>
        public decimal Value
        {
            get { return this.value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    this.WriteToTicket();
                    this.OnPropertyChanged("Value");
                }
            }
        }

        public decimal MinValue { get; set; }

        public decimal MaxValue { get; set; }

        /// <summary>
        /// Step between two allowed values.
        /// </summary>
        public decimal Multiple { get; internal set; }

        public decimal DefaultValue { get; internal set; }

        public override void SetDefault()
        {
            this.Value = this.DefaultValue;
        }

        /// <summary>
        /// Valid within MinValue..MaxValue.
        /// </summary>
        public override bool IsValid()
        {
            if (this.Value < this.MinValue || this.Value > this.MaxValue)
            {
                this.ErrorMsg = string.Format(Resources.IDS_ERROR_NUMERIC, this.MinValue, this.MaxValue);
            }
            else
            {
                this.ErrorMsg = null;
            }

            return this.ErrorMsg == null;
        }
    }
}
