/*
 * Declares an internal class with no members, so nothing here is callable.
 */
using System.Windows.Controls;

namespace Forward.Toolkit.WPF.Controls.Extensions
{
	class ControlExtensions
	{
	}
}
