namespace PrinterExtension
{
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Data;
    using PrinterExtensionLibrary.AdditionalHelper;

    /// <summary>
    /// ListViewBinder Class for listview.
    /// </summary>
    public sealed class ListViewBinder : ListView
    {
        /// <summary>
        /// Prepares the item container, binding its automation name to the item's title and storing the item in its Tag.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            // The container is assumed to be a ListViewItem; any other container makes li null and
            // the Tag assignment throws.
            ListViewItem li = element as ListViewItem;
            // Only ListViewElement items get an automation name, bound to TitleName so screen
            // readers follow title changes.
            if (item is ListViewElement)
            {
                if (element is FrameworkElement)
                {
                    (element as FrameworkElement).SetBinding(AutomationProperties.NameProperty,
                        new Binding() { Path = new PropertyPath("TitleName"), Source = item });
                }
            } 

            // The Tag is set for every item, including those that are not ListViewElement.
            li.Tag = item;
        }
    }
}
