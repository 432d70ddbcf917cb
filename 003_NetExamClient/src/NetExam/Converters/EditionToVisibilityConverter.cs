/*
 * A one-way WPF converter that shows or hides an element depending on whether the bound
 * ProductEdition matches the edition named in ConverterParameter. A flag word in the parameter can
 * invert the result. GetConvertingParameters parses the parameter again on every Convert call, so
 * a malformed parameter fails each time the binding updates, not just once.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using ZalteRia;

namespace NetExam.Converters
{
    internal class EditionToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A bound value that is not a ProductEdition, including null, is compared as the
            // enum's default value rather than rejected.
            var edition = default(ProductEdition);

            if (value is ProductEdition)
                edition = (ProductEdition)value;

            var tuple = GetConvertingParameters(parameter as string);
            var inverted = tuple.Item2;

            // Example: parameter "Pro,Inverted" with a bound Pro gives Collapsed, and any other
            // edition gives Visible. "Pro,NonInverted" gives the reverse.
            return edition == tuple.Item1 ?
                (inverted ? Visibility.Collapsed : Visibility.Visible) :
                (inverted ? Visibility.Visible : Visibility.Collapsed);
            
        }

        /// <summary>
        /// ConverterParameter holds an edition name and "Inverted" or "NonInverted", split by one
        /// comma, in either order. Null, empty, a part count other than two, an unknown flag word
        /// or no edition throws.
        /// </summary>
        private Tuple<ProductEdition, bool> GetConvertingParameters(string strToParse)
        {
            Tuple<ProductEdition, bool> toReturn = null;
            if (string.IsNullOrEmpty(strToParse))
            {
                throw new ArgumentException("IsEditionToVisibilityConverter: converter parameter is null or empty");
            }

            var list = strToParse.Split(',');

            // Parts are not trimmed, so "Pro, Inverted" yields " Inverted". That matches neither
            // flag word and throws.
            if (list.Count() != 2)
            {
                throw new ArgumentException("IsEditionToVisibilityConverter: Parameter of converter must looks like \"param1,param2\", your argument is: " + strToParse);
            }

            ProductEdition edition;
            
            // Enum.TryParse here is case-sensitive, and it also accepts numeric text. The flag
            // words are compared exactly, so "inverted" is rejected.
            if (Enum.TryParse(list[0], out edition))
            {
                if (list[1] == "Inverted")
                {
                    toReturn = new Tuple<ProductEdition, bool>(edition, true);
                }
                else if (list[1] == "NonInverted")
                {
                    toReturn = new Tuple<ProductEdition, bool>(edition, false);
                }
                else
                {
                    throw new Exception("IsEditionToVisibilityConverter: Can't determine is parameter inverted or not");
                }
            }
            else if (Enum.TryParse(list[1], out edition))
            {
                if (list[0] == "Inverted")
                {
                    toReturn = new Tuple<ProductEdition, bool>(edition, true);
                }
                else if (list[0] == "NonInverted")
                {
                    toReturn = new Tuple<ProductEdition, bool>(edition, false);
                }
                else
                {
                    throw new Exception("IsEditionToVisibilityConverter: Can't determine is parameter inverted or not");
                }
            }

            // Neither part parses as an edition.
            return toReturn ?? throw new ArgumentException("IsEditionToVisibilityConverter: no edition in the parameter: " + strToParse);
        }

        /// <summary>
        /// Visibility cannot be mapped back to an edition, so the binding must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
