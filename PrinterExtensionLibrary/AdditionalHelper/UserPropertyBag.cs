using System.Collections.Generic;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// The user's job owner and billing settings, kept in the user property bag.
    /// </summary>
    public class UserPropertyBag
    {
        #region Fields
        /// <summary>
        /// User property names and the features that hold their values.
        /// </summary>
        private static readonly KeyValuePair<string, string>[] UserSettings = new KeyValuePair<string, string>[]
        {
            new KeyValuePair<string, string>("JobOwnerName", "JobJobOwnerName_User"),
            new KeyValuePair<string, string>("BillingID", "JobBillingID_User"),
            new KeyValuePair<string, string>("SpecifyJobOwnerName", "JobSpecifyJobOwnerName_User"),
        };

        private readonly FeatureCollection featureCollection;
        private readonly PropertyBagHelper propertyBagHelper;
        #endregion

        #region Constructor
        /// <summary>
        /// Fills each empty feature with the user bag's value when it has one, without change
        /// events.
        /// </summary>
        public UserPropertyBag(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper)
        {
            this.featureCollection = featureCollection;
            this.propertyBagHelper = propertyBagHelper;

            foreach (KeyValuePair<string, string> setting in UserSettings)
            {
                Feature_String feature = this.featureCollection[setting.Value] as Feature_String;
                if (feature == null || !string.IsNullOrEmpty(feature.StringValue))
                {
                    continue;
                }

                string value = this.propertyBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.USER, setting.Key);
                if (value.Length > 0)
                {
                    feature.SetStringValueWithoutEvent(value);
                }
            }
        }
        #endregion

        #region Save
        /// <summary>
        /// Writes the features' values into the user bag. Missing features are skipped.
        /// </summary>
        public void SaveFeatureValueToUserProperty()
        {
            foreach (KeyValuePair<string, string> setting in UserSettings)
            {
                Feature_String feature = this.featureCollection[setting.Value] as Feature_String;
                if (feature != null)
                {
                    this.propertyBagHelper.SetString(PropertyBagHelper.PROPERTYBAGTYPE.USER, setting.Key, feature.StringValue);
                }
            }
        }
        #endregion
    }
}
