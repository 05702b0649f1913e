using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Samples.Printing.PrinterExtension.Properties;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// The administrator's job owner and billing settings, kept in the queue property bag for
    /// every user of the queue. Values are stored as the features hold them: typed text Base64
    /// coded, passwords as AES ciphers.
    /// </summary>
    public class QueuePropertyBag
    {
        /// <summary>
        /// Which settings MakeModifiedSettingsString lists.
        /// </summary>
        public enum MakeStringMode { ONLY_CHANGED }

        #region Fields
        /// <summary>
        /// Queue property names and the features that hold their values, in the order they are
        /// saved and listed.
        /// </summary>
        private static readonly KeyValuePair<string, string>[] QueueSettings = new KeyValuePair<string, string>[]
        {
            new KeyValuePair<string, string>("JobOwnerName", "JobJobOwnerName_Admin"),
            new KeyValuePair<string, string>("JobOwnerNamePassword", "JobJobOwnerNamePassword_Admin"),
            new KeyValuePair<string, string>("BillingID", "JobBillingID_Admin"),
            new KeyValuePair<string, string>("BillingIDPassword", "JobBillingIDPassword_Admin"),
            new KeyValuePair<string, string>("SpecifyJobOwnerName", "JobSpecifyJobOwnerName_Admin"),
        };

        private readonly FeatureCollection featureCollection;
        private readonly PropertyBagHelper propertyBagHelper;
        private readonly bool isAdministrators;
        #endregion

        #region Constructor
        /// <summary>
        /// Loads the non-password settings that the queue bag holds (non-empty) into their
        /// features, without change events. The passwords are loaded by the window's Decrypt.
        /// </summary>
        public QueuePropertyBag(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper, bool isAdministrators)
        {
            this.featureCollection = featureCollection;
            this.propertyBagHelper = propertyBagHelper;
            this.isAdministrators = isAdministrators;

            foreach (KeyValuePair<string, string> setting in QueueSettings)
            {
                Feature_String feature = this.featureCollection[setting.Value] as Feature_String;
                if (feature == null || setting.Key.EndsWith("Password"))
                {
                    continue;
                }

                string value = this.propertyBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.QUEUE, setting.Key);
                if (value.Length > 0)
                {
                    feature.SetStringValueWithoutEvent(value);
                }
            }
        }
        #endregion

        #region Save
        /// <summary>
        /// Writes the settings whose feature value differs from the queue bag. True when the user
        /// is not an administrator (nothing is written) or every write succeeded; false when the
        /// queue bag refuses the write.
        /// </summary>
        public bool SaveFeatureValueToQueueProperty()
        {
            if (!this.isAdministrators)
            {
                return true;
            }

            try
            {
                foreach (KeyValuePair<string, Feature_String> setting in this.GetModifiedSettings())
                {
                    this.propertyBagHelper.SetString(PropertyBagHelper.PROPERTYBAGTYPE.QUEUE, setting.Key, setting.Value.StringValue);
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the "name=value" settings of the elevated -Q run into the queue bag. Each setting
        /// is split at its first '='; settings of other names are skipped. False when any write
        /// fails.
        /// </summary>
        public static bool SaveSettingsToQueueProperty(IPrinterPropertyBag queueBag, IEnumerable<string> settings)
        {
            bool succeeded = true;

            foreach (string setting in settings)
            {
                int separator = (setting == null) ? -1 : setting.IndexOf('=');
                if (separator < 0)
                {
                    continue;
                }

                string name = setting.Substring(0, separator);
                if (Array.FindIndex(QueueSettings, s => s.Key == name) < 0)
                {
                    continue;
                }

                try
                {
                    queueBag.SetString(name, setting.Substring(separator + 1));
                }
                catch (Exception)
                {
                    succeeded = false;
                }
            }

            return succeeded;
        }
        #endregion

        #region Messages
        /// <summary>
        /// " name=value" for each setting that differs from the queue bag, in a row; "" when none.
        /// This is the tail of the -Q command line.
        /// </summary>
        public string MakeModifiedSettingsString(MakeStringMode mode)
        {
            StringBuilder builder = new StringBuilder();

            foreach (KeyValuePair<string, Feature_String> setting in this.GetModifiedSettings())
            {
                builder.Append(' ').Append(setting.Key).Append('=').Append(setting.Value.StringValue);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Title of the message shown when the settings could not be saved.
        /// </summary>
        public string MakeErrorTitle()
        {
            return Resources.IDS_QUEUEPROPERTY_ERRORTITLE;
        }

        /// <summary>
        /// Message naming the settings that differ from the queue bag, one display name a line.
        /// </summary>
        public string MakeErrorMessage()
        {
            StringBuilder names = new StringBuilder();

            foreach (KeyValuePair<string, Feature_String> setting in this.GetModifiedSettings())
            {
                names.Append(Environment.NewLine).Append(setting.Value.DisplayName);
            }

            return string.Format(Resources.IDS_QUEUEPROPERTY_ERRORMESSAGE, names.ToString());
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Queue names and features of the settings whose value differs from the queue bag
        /// (a missing bag entry reads as ""). Missing features are skipped.
        /// </summary>
        private List<KeyValuePair<string, Feature_String>> GetModifiedSettings()
        {
            List<KeyValuePair<string, Feature_String>> modified = new List<KeyValuePair<string, Feature_String>>();

            foreach (KeyValuePair<string, string> setting in QueueSettings)
            {
                Feature_String feature = this.featureCollection[setting.Value] as Feature_String;
                if (feature == null)
                {
                    continue;
                }

                string stored = this.propertyBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.QUEUE, setting.Key);
                if (feature.StringValue != stored)
                {
                    modified.Add(new KeyValuePair<string, Feature_String>(setting.Key, feature));
                }
            }

            return modified;
        }
        #endregion
    }
}
