/*
 * Converts a nullable int to its text, and null or a non-int value to an empty string; going back,
 * text that does not parse becomes null.
 */
namespace Forward.Toolkit.WPF.Converters
{
    using System;

    public class NullableIntConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var i = value as int?;
            if (i.HasValue)
            {
                return i.Value.ToString();
            }
            else return "";
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int i = 0;
            // Leading and trailing spaces are allowed, so " 42 " parses to 42, and an empty string
            // gives null.
            return int.TryParse(value as string, out i) ? new int?(i) : (int?)null;
        }

    }
}
