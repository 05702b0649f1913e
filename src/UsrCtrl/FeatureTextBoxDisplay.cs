/*
 * Adapts a string setting for a text box view: the setting holds text encoded through
 * Utilities.Base64Code, and StringValue exposes it decoded, optionally shortened to the setting's
 * RangeMax. InitializeTextBox binds to a setting and copies its later StringValue changes in,
 * decoded. Edits to StringValue go back the other way, and SelectionStart is raised so the view
 * can place the cursor after text is cut.
 */
using PrinterExtensionLibrary.AdditionalHelper;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace PrinterExtension.Src.UsrCtrl
{
    public sealed class FeatureTextBoxDisplay: INotifyPropertyChanged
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
        private int _SelectionStart { get; set; }

        public int SelectionStart 
        {
            get { return _SelectionStart; }
            set
            {
                _SelectionStart = value;
                OnPropertyChanged("SelectionStart");
            }
        }

        private string _StringValue { get; set; }

        public string StringValue {
            get
            {
                return _StringValue;
            }
            set
            {
                if (_StringValue != value)
                {
                    string newValue = value;
                    // With cutting off, over-long text is kept whole in the display.
                    if ( _ToCutExtraChars) { newValue = CutExtraChars(value); }
                    if ( _StringValue != newValue)
                    {
                        _StringValue = newValue;

                        // With cutting off, text longer than RangeMax stays in the display but is
                        // not written back, so the setting keeps the last value that fit.
                        if (newValue.Length <= Featuretextbox.RangeMax) { Featuretextbox.StringValue = Utilities.Base64Code(newValue); }
                    }
                    // For example, with RangeMax 5, seven typed characters go through
                    // Utilities.CutExtraChars, and SelectionStart becomes the length of what it
                    // returns.
                    if (newValue != value) { SelectionStart = newValue.Length; }
                    // Raised even when the cut text equals the stored one, so the view re-reads
                    // StringValue and drops the extra characters it is still showing.
                    OnPropertyChanged("StringValue");
                }
            }
        }
        private bool _ToCutExtraChars = true;
        public bool ToCutExtraChars
        {
            get
            {
                return _ToCutExtraChars;
            }
            set
            {
                _ToCutExtraChars = value;
            }
        }
        private string CutExtraChars(string stringValue)
        {
            // Text within the limit comes back unchanged, so the helper only sees strings longer
            // than RangeMax.
            if(stringValue.Length <= Featuretextbox.RangeMax) { return stringValue; }
            return Utilities.CutExtraChars(stringValue, Featuretextbox.RangeMax);
        }

        private Feature_String Featuretextbox { get; set; }

        // The listener attached to the current setting
        private PropertyChangedEventHandler featureChanged;
        #endregion
        public bool InitializeTextBox(Feature_String feature_TextBox)
        {
            // The previous setting's listener is removed, so listeners do not pile up.
            if (Featuretextbox != null) { Featuretextbox.PropertyChanged -= featureChanged; }
            Featuretextbox = feature_TextBox;
            // Runs after Featuretextbox is assigned, since the setter reads its RangeMax and may
            // write back; the listener is attached afterwards, so this write is not echoed.
            StringValue = Utilities.Base64Decode(Featuretextbox.StringValue);
            featureChanged = (sender, e) => 
            {
                if (e.PropertyName == "StringValue")
                {
                    // The decoded comparison skips values this object just wrote, so the setter
                    // and the listener do not keep feeding each other.
                    if (Utilities.Base64Decode(Featuretextbox.StringValue) != this.StringValue)
                        this.StringValue = Utilities.Base64Decode(Featuretextbox.StringValue);
                }
            };
            Featuretextbox.PropertyChanged += featureChanged;
            return true;
        }
    }
}
