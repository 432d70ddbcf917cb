/*
 * Returns a boxed true for a null bound value and false for any other value.
 */
namespace Forward.Toolkit.WPF.Converters
{
    using System;

    public class IsNullConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null;
        }
    }
}
