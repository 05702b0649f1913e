namespace PrinterExtension.Src.UsrCtrl
{
    using System.Windows;
    using PrinterExtensionLibrary.AdditionalHelper;

    /// <summary>
    /// Base class of the FeatureTextBox_Watermark and FeatureTextBox_Separators
    /// </summary>
    public class FeatureTextBoxBase : FeatureControlBase
    {
        /// <summary>
        /// feature name
        /// </summary>
        public string FeatureName;
        
        /// <summary>
        /// Set FeatureName with the name of the Feature.
        /// </summary>
        /// <param name="obj">instance of the class</param>
        /// <param name="e">event handler</param>
        protected static void OnFeatureSpecified(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // The base handler runs first, so the shared feature handling is done before the name
            // is cached.
            FeatureControlBase.OnFeatureSpecified(obj, e);
            FeatureTextBoxBase usrCtrl = obj as FeatureTextBoxBase;
            Feature feature = e.NewValue as Feature;
            // A null new value leaves FeatureName at its previous value.
            if (feature != null)
            {
                // Get the feature name
                usrCtrl.FeatureName = feature.FeatureName;
            }
        }
    }
}
