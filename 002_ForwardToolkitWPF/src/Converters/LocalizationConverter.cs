/*
 * Turns a bound value into a LocalizableString whose default text is the value's ToString and
 * whose key is that text, optionally prefixed by the parameter.
 */
namespace Forward.Toolkit.WPF.Converters
{
    using System;
    using Forward.Toolkit.Localization;

    public class LocalizationConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            var defaultText = value.ToString();
            var key = defaultText;
            if (parameter != null)
            {
                // Trailing dots are trimmed first, so prefix Menu. and value Open give the key
                // Menu.Open.
                key = parameter.ToString().TrimEnd(new char[] { '.' }) + "." + key;
            }

            return LocalizableString.Create(key, defaultText);
        }
    }
}
