/*
 * Maps a bool binding value to a Visibility, and maps it back the same way. Up to two negations
 * can be applied: one from Inverted, and one whenever a parameter is supplied while
 * InvertOnParameterSet is on. When both apply, they cancel out.
 */
namespace Forward.Toolkit.WPF.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;

    public sealed class BooleanToVisibilityConverter : ConverterBase
    {
        public BooleanToVisibilityConverter()
        {
            this.Inverted = false;
            this.InvertOnParameterSet = true;
            this.InvisibleState = Visibility.Collapsed;
        }

        public bool Inverted { get; set; }

        public bool InvertOnParameterSet { get; set; }

        public Visibility InvisibleState { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value counts as false, so with the defaults it yields Collapsed.
            var result = (value as bool?).GetValueOrDefault();
            if (this.Inverted)
            {
                result = !result;
            }

            // Any non-null parameter flips the result, even the string "false". For example, value
            // true with Inverted set and parameter "x" gives Visible.
            if (this.InvertOnParameterSet && parameter != null)
            {
                result = !result;
            }

            return result ? Visibility.Visible : this.InvisibleState;
        }

        /// <inheritdoc />
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden, Collapsed or a non-Visibility value all read back as false before the same
            // flips are applied.
            var result = (value as Visibility?).GetValueOrDefault() == Visibility.Visible;
            if (this.Inverted)
            {
                result = !result;
            }

            if (this.InvertOnParameterSet && parameter != null)
            {
                result = !result;
            }

            return result;
        }
    }
}
