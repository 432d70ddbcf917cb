/*
 * Combines several bool bindings strictly from left to right, with no precedence, using the
 * parameter string as one operator character between each pair of values; it also serves as its
 * own markup extension.
 */
namespace Forward.Toolkit.WPF.Converters
{
    using System;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class MultiBoolConverter : MarkupExtension, System.Windows.Data.IMultiValueConverter
    {
        public virtual object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var operations = parameter.ToString();
            // Example: values true, false, true with parameter ao give (true && false) || true,
            // which is true; an empty values array also returns false here.
            if (operations.Length != (values.Length - 1)) return false;

            var first = values.First();
            if (!(first is bool)) return false;

            var result = (bool)first;
            for (var i = 0; i < (values.Length - 1); i++)
            {
                var val = values[i + 1];
                // Any value that is not a bool, such as an unset binding, makes the whole result
                // false.
                if (!(val is bool)) return false;

                var operation = operations[i];
                // Operators ignore case; a character other than a or o skips its value and leaves
                // the result unchanged.
                if (char.ToLower(operation) == 'a') result = result && (bool)val;
                else if (char.ToLower(operation) == 'o') result = result || (bool)val;
            }

            return result;
        }

        public object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returning this lets XAML use the converter inline without declaring it as a resource.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
