namespace PrinterExtension
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using PrinterExtensionLibrary.AdditionalHelper;

    /// <summary>
    /// Converter to show different background for different depth.
    /// </summary>
    public class ListViewItemBackgroundConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Convert method to get different background for different depth.
        /// </summary>
        /// <param name="value">parameter is value for converter.</param>
        /// <param name="targetType">type of return value.</param>
        /// <param name="parameter">parameter is not used.</param>
        /// <param name="culture">parameter is not used.</param>
        /// <returns>return different background for different depth.</returns>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The direct cast throws on null or on any value that is not a ListViewElement.
            ListViewElement element = (ListViewElement)value;
            int depth = element.Depth;
            // Deeper items without high contrast keep this default brush; every resource here must
            // be a SolidColorBrush or the cast throws.
            SolidColorBrush backgroundColor = (SolidColorBrush)Application.Current.Resources["ListViewBackGroundColor"];

            // Only depth 1 gets a distinct normal-mode background; for example depth 2 or 0 keeps
            // the default.
            if (depth == 1)
            {
                // In high contrast mode every depth ends up with the same brush, so depth only
                // matters when it is off.
                if (HighContrast.IsHighContrast)
                {
                    backgroundColor = (SolidColorBrush)Application.Current.Resources["ListViewItemHighContrastBackgroundColor"];
                }
                else
                {
                    backgroundColor = (SolidColorBrush)Application.Current.Resources["ListViewElementContentBGColor"];
                }
            }
            else
            {
                if (HighContrast.IsHighContrast)
                {
                    backgroundColor = (SolidColorBrush)Application.Current.Resources["ListViewItemHighContrastBackgroundColor"];
                }
            }

            return backgroundColor;
        }

        /// <summary>
        /// Convert back method is not used.
        /// </summary>
        /// <param name="value">parameter is not used.</param>
        /// <param name="targetType">parameter is not used.</param>
        /// <param name="parameter">parameter is not used.</param>
        /// <param name="culture">parameter is not used.</param>
        /// <returns>throw not implement.</returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported; converting back always throws.
            throw new NotImplementedException();
        }
    }
}
