/*
 * Shows the target when the value is null and collapses it otherwise; any non-null parameter,
 * whatever its content, inverts this.
 */
namespace Forward.Toolkit.WPF.Converters
{
    using System;
    using System.Windows;

    public class NullToVisibilityConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var isNull = value == null;
            if (parameter != null)
            {
                isNull = !isNull;
            }
            return isNull ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
