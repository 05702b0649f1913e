/*
 * Wraps a string setting for a password entry view: the setting stores text encoded through
 * Utilities.Base64Code, and Value_Precision exposes it decoded and raises PropertyChanged.
 * InitializePassword must run before Value_Precision is set, because the setter writes into the
 * wrapped setting. Changes flow both ways, with a listener on the setting copying outside changes
 * back in decoded form.
 */
using PrinterExtensionLibrary.AdditionalHelper;
using System.Windows.Controls;
using System.ComponentModel;

namespace PrinterExtension.Src.UsrCtrl
{
    public sealed class FeaturePasswordDisplay: INotifyPropertyChanged
    {
        #region PropertyStateChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }
        #endregion
        #region Property
        public string ToolTipResKey { get; set; }
        public string ImageResKey { get; set; }
        public string DisplayName { get; set; }
        public int RangeMax { get; set; }
        public string PlaceholderText { get; set; }
        public string ErrorMsg { get; set; }

        public string ToolTipResKey_Display { get { return ToolTipResKey; } }
        public string ImageResKey_Display { get { return ImageResKey; } }
        public string DisplayName_Display { get { return DisplayName; } }
        public int RangeMax_Display { get { return RangeMax; } }
        /// <summary>
        /// Reads the message straight from the wrapped setting, so it throws until
        /// InitializePassword has assigned one.
        /// </summary>
        public string ErrorMsg_Display { get { return FeaturePassword.ErrorMsg; } }

        private string _Value_Precision { get; set; }
        public string Value_Precision {
            get 
            {
                return _Value_Precision;    
            }
            set
            {
                // An unchanged value neither re-encodes nor notifies, which also keeps this setter
                // and the setting's listener from calling each other endlessly.
                if (Value_Precision != value)
                {
                    _Value_Precision = value;
                    FeaturePassword.StringValue = Utilities.Base64Code(value);
                    OnPropertyChanged("Value_Precision");
                }
            }
        }

        private Feature_String FeaturePassword { get; set; }
        #endregion

        public bool InitializePassword(Feature_String Feature_Password)
        {
            FeaturePassword = Feature_Password;

            ToolTipResKey = FeaturePassword.ToolTipResKey;
            ImageResKey = FeaturePassword.ImageResKey;
            DisplayName = FeaturePassword.DisplayName;
            // The length limit is fixed at 12 here instead of coming from the setting.
            RangeMax = 12;
            // Runs after FeaturePassword is assigned, since the setter writes the re-encoded text
            // back into it; no listener is attached yet, so this write is not echoed.
            Value_Precision = Utilities.Base64Decode(FeaturePassword.StringValue);

            FeaturePassword.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "StringValue")
                {
                    // After an edit made through Value_Precision the decoded text already matches,
                    // so only the notification below fires.
                    if (Utilities.Base64Decode(FeaturePassword.StringValue) != this.Value_Precision)
                        this.Value_Precision = Utilities.Base64Decode(FeaturePassword.StringValue);
                    OnPropertyChanged("Value_Precision");
                }
            };
            return true;
        }

        public string BaseKey { get; set; }
        public string BaseIV { get; set; }
    }

}
