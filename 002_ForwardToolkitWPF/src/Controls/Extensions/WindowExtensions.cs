/*
 * Shows a window fully transparent and makes it opaque once Show returns.
 */
using System.Windows;

namespace Forward.Toolkit.WPF.Controls.Extensions
{
	public static class WindowExtensions
	{
		public static void NoFlickeringShow(this Window w)
		{
			w.Opacity = 0;
			w.Show();
			w.Opacity = 1;
		}
	}
}
