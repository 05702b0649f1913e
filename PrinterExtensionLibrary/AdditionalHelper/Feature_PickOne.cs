using System.Collections.Generic;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// One option of a pick-one feature.
    /// </summary>
    public class Option_PickOne
    {
        /// <summary>
        /// Local part of the option's QName, e.g. "Color".
        /// </summary>
        public string OptionName { get; internal set; }

        /// <summary>
        /// Name shown for the option, from psk:DisplayName.
        /// </summary>
        public string DisplayName { get; internal set; }

        /// <summary>
        /// True when the capabilities mark the option constrained (other than psk:None).
        /// </summary>
        public bool Constrained { get; internal set; }

        /// <summary>
        /// QName of the option as the capabilities write it.
        /// </summary>
        internal string QualifiedName { get; set; }
    }

    /// <summary>
    /// Pick-one feature: one option out of a list.
    /// </summary>
    public class Feature_PickOne : Feature
    {
        private Option_PickOne selectedOption;
        private string optionMsg;

        /// <summary>
        /// Options in the order of the capabilities.
        /// </summary>
        public List<Option_PickOne> Options { get; private set; }

        public Feature_PickOne()
        {
            this.Options = new List<Option_PickOne>();
        }

        /// <summary>
        /// Selected option. Setting it writes the ticket and notifies.
        /// </summary>
        public Option_PickOne SelectedOption
        {
            get { return this.selectedOption; }
            set
            {
                if (this.selectedOption != value)
                {
                    this.selectedOption = value;
                    this.WriteToTicket();
                    this.OnPropertyChanged("SelectedOption");
                }
            }
        }

        /// <summary>
        /// Message that describes the selected option.
        /// </summary>
        public string OptionMsg
        {
            get { return this.optionMsg; }
            set
            {
                this.optionMsg = value;
                this.OnPropertyChanged("OptionMsg");
            }
        }

        /// <summary>
        /// Selects the option of the given name; an unknown name changes nothing.
        /// </summary>
        internal void SelectByName(string optionName)
        {
            Option_PickOne option = this.Options.Find(o => o.OptionName == optionName);
            if (option != null)
            {
                this.SelectedOption = option;
            }
        }

        /// <summary>
        /// The default of a pick-one feature is its first option.
        /// </summary>
        public override void SetDefault()
        {
            if (this.Options.Count > 0)
            {
                this.SelectedOption = this.Options[0];
            }
        }
    }
}
