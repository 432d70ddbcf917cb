/*
 * Runs the ChainElement list as a pipeline, feeding each output into the next step along with the
 * same targetType, parameter and culture. Convert walks the list in order and ConvertBack walks it
 * in reverse. An empty list returns the value unchanged.
 */
namespace Forward.Toolkit.WPF.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class ChainConverter : ConverterBase
    {
        private readonly List<ChainElement> _converters = new List<ChainElement>();
        /// <summary>
        /// The list has no setter, so elements are added to this same instance.
        /// </summary>
        public List<ChainElement> Elements
        {
            get
            {
                return this._converters;
            }
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Looping over a copy keeps enumeration valid if Elements changes during conversion.
            foreach (var converter in this.Elements.ToList())
            {
                value = converter.Convert(value, targetType, parameter, culture);
            }
            return value;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack undoes the elements in the reverse order of Convert.
            foreach (var converter in Enumerable.Reverse(this.Elements.ToList()))
            {
                value = converter.ConvertBack(value, targetType, parameter, culture);
            }
            return value;
        }
    }
}
