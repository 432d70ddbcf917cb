using Forward.Toolkit.WPF.Localization;
using ZalteRia;
using Forward.Toolkit.Localization;
using ETestProcedures = ZalteRia.Legacy.ETestProcedures;

namespace Forward.NetExam.Common.Converters {
    /// <summary>
    /// Преобразователь процедуры тестирования проверяемого в текст.
    /// </summary>
    public class TestProcedureConverter : System.Windows.Data.IMultiValueConverter {
        /// <summary>
        /// Тип контроля урока.
        /// </summary>
        public enum LessonControlType { Inspector, Instructor}
        /// <summary>
        /// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
        /// </summary>
        /// <param name="values">The source data being passed to the target.</param>
        /// <param name="targetType">The <see cref="T:System.Type" /> of data expected by the target dependency property.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // The lesson control type in values[1] decides the fallback title: only Instructor
            // gets the "Тестирование по методикам/" prefix, while null or Inspector get the short
            // title.
            string oldProcedureTitle = (values[1] != null  && (LessonControlType) values[1] == LessonControlType.Instructor) ? "Тестирование по методикам/Старая методика" : "Старая методика";
            string currentProcedureTitle = (values[1] != null && (LessonControlType) values[1] == LessonControlType.Instructor) ? "Тестирование по методикам/Действующая методика" :  "Действующая методика";
            // Order matches the numeric values of ETestProcedures; titles 0 and 1 depend on the
            // lesson control type, the rest are fixed.
            string[] defaultTitles = {
                oldProcedureTitle, currentProcedureTitle, "Опасные грузы",
                "Тестирование по темам", "Мои тесты", 
                "Внутренний зачёт/Старая методика", "Внутренний зачёт/Действующая методика"
            };
            // values[0] is used both as the enum name in the localization key and as an index into
            // defaultTitles, so ETestProcedures values must map in order onto indices 0–6; e.g.
            // value 2 falls back to "Опасные грузы". A null values[0] or an out-of-range value
            // throws here.
            return LocalizationService.Instance.GetValueOrDefault( $"Converters.TestProcedure{(ETestProcedures)values[0]}", defaultTitles[(int)values[0]]);
        }

        /// <summary>
        /// Converts a binding target value to the source binding values.
        /// </summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            // The converter is one-way; a TwoWay binding that writes back reaches this and throws.
            throw new System.NotImplementedException();
        }
    }
}
