/*
 * Moves keyboard focus to an element when IsFocused becomes true, waiting for Loaded if the
 * element is not loaded yet; setting it to false does nothing.
 */
using System.Windows;
using System.Windows.Input;

namespace Forward.Toolkit.WPF.Controls.Behaviors
{
	public static class KeyboardFocusBehavior
	{
		public static readonly DependencyProperty IsFocusedProperty =
			DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(KeyboardFocusBehavior), new UIPropertyMetadata(false, OnIsFocusedChanged));

		public static bool GetIsFocused(UIElement obj)
		{
			return (bool)obj.GetValue(IsFocusedProperty);
		}

		public static void SetIsFocused(UIElement obj, bool value)
		{
			obj.SetValue(IsFocusedProperty, value);
		}

		private static void OnIsFocusedChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			var newValue = (bool)args.NewValue;
			if (newValue)
			{
				var element = (FrameworkElement)o;
				if (element.IsLoaded)
				{
					Keyboard.Focus(element);
				}
				else
				{
					// This handler is never removed, so the element takes focus again on every
					// later Loaded.
					element.Loaded += (sender, e) => Keyboard.Focus(element);
				}
			}
		}
	}
}
