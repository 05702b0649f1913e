namespace PrinterExtension
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// SpecialTextMarginConverter return right test margin according the entry/expanded status.
    /// </summary>
    public class SpecialTextMarginConverter : IValueConverter
    {
        /// <summary>
        /// Convert text margin for entry white textbox.
        /// </summary>
        /// <param name="value">Expanded status.</param>
        /// <param name="targetType">parameter is not used.</param>
        /// <param name="parameter">parameter is not used.</param>
        /// <param name="culture">parameter is not used.</param>
        /// <returns>Retruns correct text margin according to Entry IsExpanded status.</returns>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a bool; null or another type throws here.
            bool isExpanded = (bool)value;

            // High contrast is checked first, so the same expanded state maps to a different
            // resource pair when it is on.
            if (HighContrast.IsHighContrast)
            {
                if (isExpanded)
                {
                    // Each branch casts the resource to Thickness, so every one of these four keys
                    // must exist and hold a Thickness, or the unboxing cast throws.
                    return (Thickness)Application.Current.Resources["TextMarginExpanded_HighContrast_PE"];
                }
                else
                {
                    return (Thickness)Application.Current.Resources["TextMarginCollapsed_HighContrast_PE"];
                }
            }
            else
            {
                if (isExpanded)
                {
                    return (Thickness)Application.Current.Resources["TextMarginExpanded_PE"];
                }
                else
                {
                    return (Thickness)Application.Current.Resources["TextMarginCollapsed_PE"];
                }
            }
        }

        /// <summary>
        /// Convert margin back is not used.
        /// </summary>
        /// <param name="value">parameter is not used. </param>
        /// <param name="targetType">parameter is not used.</param>
        /// <param name="parameter">parameter is not used.</param>
        /// <param name="culture">parameter is not used.</param>
        /// <returns>throw not implement.</returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported; a two-way binding fails here.
            throw new NotImplementedException();
        }
    }
}
