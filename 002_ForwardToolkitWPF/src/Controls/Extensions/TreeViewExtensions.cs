/*
 * Selects an item through a container from the TreeView's own generator, which covers only
 * top-level items, so nested or ungenerated items stay unselected; a null item clears
 * SelectedValuePath instead.
 */
using System.Windows.Controls;
using Forward.Toolkit.Extensions;

namespace Forward.Toolkit.WPF.Controls.Extensions
{
	public static class TreeViewExtensions
	{
		public static void SelectItem(this TreeView treeView, object item)
		{
			if (item != null)
			{
				var tvItem = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(item);
				NullObject.Do(tvItem, x => x.IsSelected = true);
				return;
			}

			treeView.SelectedValuePath = null;
		}
	}
}
