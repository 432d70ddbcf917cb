/*
 * Picks one element from a multi-binding's collection: the first value supplies the collection and
 * the second value the zero-based index.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;

namespace Forward.Toolkit.WPF.Converters
{
    public class ItemFromCollectionConverter : MultiConverterBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return null;
            }

            // With fewer than two values or no enumerable first value, the whole input array is
            // returned unchanged.
            if (values.Length < 2 || !(values[0] is IEnumerable collection))
            {
                return values;
            }

            int index = System.Convert.ToInt32(values[1]);
            // An index past the end yields null; a negative index is treated as zero by Skip.
            return (from i in collection.OfType<object>().Skip(index).DefaultIfEmpty()
                    select i).FirstOrDefault();
        }
    }
}
