using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Samples.Printing.PrinterExtension.Properties;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// String parameter. Text that the user types is kept Base64 coded (see Utilities).
    /// </summary>
    public class Feature_String : Feature
    {
        #region Properties
        private string stringValue = string.Empty;
        private string placeholderText;

        /// <summary>
        /// Value as the ticket holds it. Setting it writes the ticket and notifies.
        /// </summary>
        public string StringValue
        {
            get { return this.stringValue; }
            set { this.SetStringValue(value); }
        }

        /// <summary>
        /// Default value of the capabilities.
        /// </summary>
        public string DefaultValue { get; internal set; }

        /// <summary>
        /// Fewest characters (or bytes, see UnitType) the text may hold.
        /// </summary>
        public int RangeMin { get; private set; }

        /// <summary>
        /// Most characters (or bytes, see UnitType) the text may hold.
        /// </summary>
        public int RangeMax { get; private set; }

        /// <summary>
        /// 1: only ASCII characters 0x20 to 0x7E are allowed.
        /// </summary>
        public int SetType { get; set; }

        /// <summary>
        /// 1: the length is counted in UTF-8 bytes; else in characters.
        /// </summary>
        public int UnitType { get; set; }

        /// <summary>
        /// 1: digits only; 2: letters and digits only.
        /// </summary>
        public int RangeType { get; set; }

        /// <summary>
        /// Hint shown under an empty text box.
        /// </summary>
        public string PlaceholderText
        {
            get { return this.placeholderText; }
            private set
            {
                this.placeholderText = value;
                this.OnPropertyChanged("PlaceholderText");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the value, writes the ticket and raises PropertyChanged.
        /// </summary>
        public void SetStringValue(string value)
        {
            if (this.stringValue != value)
            {
                this.SetStringValueWithoutEvent(value);
                this.OnPropertyChanged("StringValue");
            }
        }

        /// <summary>
        /// Sets the value and writes the ticket without raising PropertyChanged.
        /// </summary>
        public void SetStringValueWithoutEvent(string value)
        {
            this.stringValue = value ?? string.Empty;
            this.WriteToTicket();
        }

        public void SetRangeMin(int rangeMin)
        {
            this.RangeMin = rangeMin;
        }

        public void SetRangeMax(int rangeMax)
        {
            this.RangeMax = rangeMax;
        }

        /// <summary>
        /// Sets the hint to "{RangeMin}-{RangeMax} characters".
        /// </summary>
        public void SetPlaceholderText()
        {
            this.PlaceholderText = string.Format(Resources.IDS_PLACEHOLDERTEXT, this.RangeMin, this.RangeMax);
        }

        public override void SetDefault()
        {
            this.SetStringValue(this.DefaultValue);
        }

        /// <summary>
        /// Checks the decoded text against the length, character set and range rules.
        /// </summary>
        public override bool IsValid()
        {
            string text = Utilities.Base64Decode(this.StringValue);
            int length = (this.UnitType == 1) ? Encoding.UTF8.GetByteCount(text) : text.Length;

            if (length < this.RangeMin || length > this.RangeMax)
            {
                this.ErrorMsg = string.Format(Resources.IDS_ERROR_LENGTH, this.RangeMin, this.RangeMax);
            }
            else if (this.SetType == 1 && !Regex.IsMatch(text, @"^[\x20-\x7E]*$"))
            {
                this.ErrorMsg = Resources.IDS_ERROR_ASCII;
            }
            else if (this.RangeType == 1 && !Regex.IsMatch(text, @"^[0-9]*$"))
            {
                this.ErrorMsg = Resources.IDS_ERROR_DIGITS;
            }
            else if (this.RangeType == 2 && !Regex.IsMatch(text, @"^[A-Za-z0-9]*$"))
            {
                this.ErrorMsg = Resources.IDS_ERROR_ALPHANUMERIC;
            }
            else
            {
                this.ErrorMsg = null;
            }

            return this.ErrorMsg == null;
        }
        #endregion
    }

    /// <summary>
    /// String parameter that holds a file path; checked by the rule that owns it.
    /// </summary>
    public class Feature_FilePath : Feature_String
    {
        private string displayStringValue;

        /// <summary>
        /// Path shown in the file box.
        /// </summary>
        public string DisplayStringValue
        {
            get { return this.displayStringValue; }
            set
            {
                this.displayStringValue = value;
                this.OnPropertyChanged("DisplayStringValue");
            }
        }

        /// <summary>
        /// Valid while the rule that checked the path left no error message.
        /// </summary>
        public override bool IsValid()
        {
            return this.ErrorMsg == null;
        }
    }

    /// <summary>
    /// File path of an NPDL form, with the form size read from its header.
    /// </summary>
    public class Feature_NPDLFormInfo : Feature_FilePath
    {
        public FormInfo FormInfo { get; set; }
    }

    /// <summary>
    /// Page list of the separator sheets, such as "1,3,5-7".
    /// </summary>
    public class Feature_SeparatorString : Feature_String
    {
        /// <summary>
        /// Valid when empty or a comma-separated list of page numbers and ranges.
        /// </summary>
        public override bool IsValid()
        {
            if (string.IsNullOrEmpty(this.StringValue) || Regex.IsMatch(this.StringValue, @"^[0-9]+(-[0-9]+)?(,[0-9]+(-[0-9]+)?)*$"))
            {
                this.ErrorMsg = null;
            }
            else
            {
                this.ErrorMsg = Resources.IDS_ERROR_SEPARATOR;
            }

            return this.ErrorMsg == null;
        }
    }
}
