using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RailFlowDetectorDevices.Behaviors
{
    /// <summary>
    /// Устанавливает поведение позиции курсора в TextBox
    /// </summary>
    public class TextBoxCursorPositionBehavior : DependencyObject
    {
        /// <summary>
        /// Зарегистрирует свойство = Позиция курсора
        /// </summary>
        public static readonly DependencyProperty CursorPositionProperty =
            DependencyProperty.RegisterAttached(
                "CursorPosition",
                typeof(int),
                typeof(TextBoxCursorPositionBehavior),
                new FrameworkPropertyMetadata(0,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnCaretPositionChanged)
                {BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged}
            );

        /// <summary>
        /// Установит позицию курсора по индексу
        /// </summary>
        /// <param name="dependencyObject">Элемент управления TextBox</param>
        /// <param name="i">Индекс</param>
        public static void SetCursorPosition(DependencyObject dependencyObject, int i)
        {
            // Setting a new value moves the caret through OnCaretPositionChanged, which casts d to
            // TextBox. Any other element gives a null reference there. Setting the value it
            // already holds raises no callback, so the caret does not move.
            dependencyObject.SetValue(CursorPositionProperty, i);
        }

        /// <summary>
        /// Получит позицию по элементу управдения TextBox
        /// </summary>
        /// <param name="dependencyObject">Элемент упраления TextBox</param>
        public static int GetCursorPosition(DependencyObject dependencyObject)
        {
            // Returns 0 when never set. The binding is two-way with a PropertyChanged trigger, so
            // each set updates the bound source immediately.
            return (int) dependencyObject.GetValue(CursorPositionProperty);
        }

        /// <summary>
        /// Обработчик события изменения позиции курсора в ренографическом элементе управления TextBox
        /// </summary>
        /// <param name="d">Зависимый объект (Объект Property TextBox)</param>
        /// <param name="e">Аргмент события</param>
        private static void OnCaretPositionChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            (d as TextBox).CaretIndex = (int) e.NewValue;
        }
    }
}
