namespace PrinterExtension
{
    using System.Windows;
    using System.Windows.Controls;
    using PrinterExtensionLibrary.AdditionalHelper;

    /// <summary>
    /// PanelTemplateSelector determines the DataTemplate at runtime.
    /// </summary>
    public class PanelTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Selects the DataTemplate based on the panel type at runtime.
        /// </summary>
        /// <param name="panel">Panel Object.</param>
        /// <param name="container">Container Object. </param>
        /// <returns>Retruns DataTemplate selected.</returns>
        public override DataTemplate SelectTemplate(object panel, DependencyObject container)
        {
            // The "as" cast yields null for any item that is not a ListViewElement, so such items
            // fall through to the null return.
            PrinterExtensionLibrary.AdditionalHelper.ListViewElement element = panel as ListViewElement;

            if (element != null && element.TemplateName != null)
            {
                // The template name is used as a resource key; a missing key yields null from the
                // indexer, which the cast passes through.
                return (DataTemplate)Application.Current.Resources[element.TemplateName];
            }
            else
            {
                return null;
            }
        }
    }
}
