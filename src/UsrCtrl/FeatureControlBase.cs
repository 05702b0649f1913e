namespace PrinterExtension.Src.UsrCtrl
{
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Samples.Printing.PrinterExtension.Properties;
    using PrinterExtensionLibrary.AdditionalHelper;

    /// <summary>
    /// Base class of the controls that show one or more features.
    /// </summary>
    public class FeatureControlBase : UserControl
    {
        /// <summary>
        /// Lets the controls name the resource class by its simple name, as in
        /// Resources.IDS_OK. Without this field, C# binds that name to the inherited
        /// FrameworkElement.Resources. Because the field has the type of the same name, C# reads
        /// Resources.X as the static member X of that type (C# specification, "identical simple
        /// names and type names"). The field is always null and is never read itself.
        /// </summary>
        protected static new readonly Resources Resources = null;

        /// <summary>
        /// Sets the control's tooltip from the resource named by the new feature's ToolTipResKey.
        /// A value that is not a Feature changes nothing.
        /// </summary>
        /// <param name="obj">instance of the class</param>
        /// <param name="e">event handler</param>
        protected static void OnFeatureSpecified(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            FeatureControlBase control = obj as FeatureControlBase;
            Feature feature = e.NewValue as Feature;

            if (control != null && feature != null)
            {
                // A missing resource gives null, which leaves the control without a tooltip.
                control.ToolTip = Resources.ResourceManager.GetString(feature.ToolTipResKey);
            }
        }
    }
}
