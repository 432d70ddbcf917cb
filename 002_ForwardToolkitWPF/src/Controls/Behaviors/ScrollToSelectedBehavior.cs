/*
 * Scrolls a ListBox to an item whenever the SelectedValue attached property gets a new value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Forward.Toolkit.WPF.Controls.Behaviors
{
    public static class ScrollToSelectedBehavior
    {
        // Using a DependencyProperty as the backing store for SelectedValue.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.RegisterAttached("SelectedValue", typeof(object), typeof(ScrollToSelectedBehavior),
                                                new PropertyMetadata(null, OnSelectedValueChange));

        public static void SetSelectedValue(DependencyObject source, object value)
        {
            source.SetValue(SelectedValueProperty, value);
        }

        public static object GetSelectedValue(DependencyObject source)
        {
            return source.GetValue(SelectedValueProperty);
        }

        /// <summary>
        /// WPF runs this callback only when the effective value changes, so setting the same item
        /// again does not scroll. Targets that are not a ListBox are ignored.
        /// </summary>
        private static void OnSelectedValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = d as ListBox;
            if (list != null)
                list.ScrollIntoView(e.NewValue);
        }

    }
}
