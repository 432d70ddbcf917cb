/*
 * Turns a Color, or any value ColorConverter can read such as a color name string, into a new
 * SolidColorBrush, and turns a brush back into its Color.
 */
namespace Forward.Toolkit.WPF.Converters
{
    using System;
    using System.Windows.Media;
    using System.Globalization;
    using Forward.Toolkit.Extensions;

    public class ColorToSolidColorBrushConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;
            if (value is Color) return new SolidColorBrush((Color)value);
            else
            {
                var cc = new ColorConverter();
                var sourceType = value.GetType();
                if (cc.CanConvertFrom(sourceType))
                {
                    // Recurses with the parsed Color, so the Color branch builds the brush.
                    return Convert(cc.ConvertFrom(value), targetType, parameter, culture);
                }

                // Types ColorConverter cannot read give null.
                return null;
            }
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a SolidColorBrush becomes null here, and default(Color) is given
            // as the fallback.
            return (value as SolidColorBrush).Return(x => x.Color, default(Color));
        }
    }
}
