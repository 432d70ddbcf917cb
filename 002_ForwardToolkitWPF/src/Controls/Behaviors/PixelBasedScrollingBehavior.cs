/*
 * Turns the non-public IsPixelBased property of a VirtualizingStackPanel on or off through
 * reflection, following the IsEnabled attached property. Any other element that gets IsEnabled is
 * left unchanged.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Forward.Toolkit.WPF.Controls.Behaviors
{
    public static class PixelBasedScrollingBehavior
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(PixelBasedScrollingBehavior),
                                                new UIPropertyMetadata(false, HandleIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        /// <summary>
        /// Returns silently when the target is not a VirtualizingStackPanel or when reflection
        /// finds no property of that name.
        /// </summary>
        private static void HandleIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var stackPanel = d as VirtualizingStackPanel;

            if (stackPanel == null)
                return;

            // The member is looked up by name and visibility on every change, so a framework
            // without it yields null here.
            var prop = typeof(VirtualizingStackPanel).GetProperty("IsPixelBased", BindingFlags.Instance | BindingFlags.NonPublic);

            if (prop == null)
                return;

            // Writes the new bool straight to the panel; false turns the setting back off.
            if ((bool)e.NewValue)
                prop.SetValue(stackPanel, true, null);
            else
                prop.SetValue(stackPanel, false, null);
        }
    }
}
