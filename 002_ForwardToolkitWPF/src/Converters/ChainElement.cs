/*
 * Wraps one value converter as a step whose own TargetType, ConverterParameter and CultureInfo,
 * when set, replace the arguments passed by the caller; the incoming value is handed to Return as
 * its fallback result.
 */
namespace Forward.Toolkit.WPF.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;
    using Forward.Toolkit.Extensions;

    public class ChainElement
    {
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        public System.Globalization.CultureInfo CultureInfo { get; set; }

        public Type TargetType { get; set; }

        /// <summary>
        /// Each setting left null falls back to the matching argument; for example, TargetType null
        /// and type string passes string.
        /// </summary>
        internal object Convert(object value, Type type, object parameter, System.Globalization.CultureInfo cultureInfo)
        {
            return Converter.Return(x => x.Convert(value, TargetType ?? type, ConverterParameter ?? parameter, CultureInfo ?? cultureInfo), value);
        }

        internal object ConvertBack(object value, Type type, object parameter, System.Globalization.CultureInfo cultureInfo)
        {
            return Converter.Return(x => x.ConvertBack(value, TargetType ?? type, ConverterParameter ?? parameter, CultureInfo ?? cultureInfo), value);
        }
    }
}
