using System.ComponentModel;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// One setting of the print ticket, built from a Feature or ParameterDef of the print
    /// capabilities. Every value change is written back into the displayed print ticket.
    /// </summary>
    public abstract class Feature : INotifyPropertyChanged
    {
        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Properties
        private string errorMsg;
        private bool displayUI = true;

        /// <summary>
        /// Local part of the feature's QName, e.g. "JobColorMode" for "ns0000:JobColorMode".
        /// </summary>
        public string FeatureName { get; internal set; }

        /// <summary>
        /// Name shown for the feature, from psk:DisplayName.
        /// </summary>
        public string DisplayName { get; internal set; }

        /// <summary>
        /// Resource key of the tooltip: "IDS_TOOLTIP_" and the upper-cased feature name.
        /// </summary>
        public string ToolTipResKey
        {
            get { return "IDS_TOOLTIP_" + this.FeatureName.ToUpper(); }
        }

        /// <summary>
        /// Resource key of the feature's image, when it has one.
        /// </summary>
        public string ImageResKey { get; set; }

        /// <summary>
        /// Message of the last failed check; null while the value is valid.
        /// </summary>
        public string ErrorMsg
        {
            get { return this.errorMsg; }
            set
            {
                if (this.errorMsg != value)
                {
                    this.errorMsg = value;
                    this.OnPropertyChanged("ErrorMsg");
                }
            }
        }

        /// <summary>
        /// Whether the feature is shown in the list. True unless a rule hides it.
        /// </summary>
        public bool DisplayUI
        {
            get { return this.displayUI; }
            set { this.displayUI = value; }
        }

        /// <summary>
        /// Collection that writes the feature's value into the ticket.
        /// </summary>
        internal FeatureCollection Owner { get; set; }

        /// <summary>
        /// QName of the feature as the capabilities write it.
        /// </summary>
        internal string QualifiedName { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Checks the current value; sets or clears ErrorMsg.
        /// </summary>
        public virtual bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Sets the feature to the default of the print capabilities.
        /// </summary>
        public abstract void SetDefault();

        /// <summary>
        /// Writes the current value into the displayed print ticket.
        /// </summary>
        protected void WriteToTicket()
        {
            if (this.Owner != null)
            {
                this.Owner.WriteFeature(this);
            }
        }
        #endregion
    }
}
