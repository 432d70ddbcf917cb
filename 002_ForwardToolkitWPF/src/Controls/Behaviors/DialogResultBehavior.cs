/*
 * Lets a Button set its dialog's result: a non-null DialogResult on the button hooks its Click,
 * and a click writes that value to the DialogResult of the nearest Window ancestor; null unhooks
 * it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.WPF.Extensions;

namespace Forward.Toolkit.WPF.Controls.Behaviors
{
	public static class DialogResultBehavior
	{
		public static readonly DependencyProperty DialogResultProperty =
			DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), typeof(Button), new UIPropertyMetadata(default(bool?), OnDialogResultPropertyChanged));

		public static bool? GetDialogResult(DependencyObject obj)
		{
			return (bool?)obj.GetValue(DialogResultProperty);
		}

		public static void SetDialogResult(DependencyObject obj, bool? value)
		{
			obj.SetValue(DialogResultProperty, value);
		}

		private static void OnDialogResultPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			NullObject.IfIsOfType<Button>(
				obj,
				x =>
				{
					if (e.NewValue == null)
					{
						x.Click -= x_Click;
					}
					else
					{
						// Removed first, so a change between two results keeps one handler.
						x.Click -= x_Click;
						x.Click += x_Click;
					}
				});
		}

		/// <summary>
		/// The value is read at click time, so switching it between true and false needs no
		/// rewiring; with no Window ancestor the click does nothing.
		/// </summary>
		private static void x_Click(object sender, RoutedEventArgs e)
		{
			NullObject.IfIsOfType<Button>(
				sender,
				x => NullObject.Do(
					x.Ancestors<Window>().OfType<Window>().FirstOrDefault(),
					t => t.DialogResult = GetDialogResult(x)));
		}
	}
}
