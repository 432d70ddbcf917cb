/*
 * Scrolls a ListBox to its end whenever items are added while AutoScrollToEnd is true.
 * CollectionChanged reports the ItemCollection as its sender, so a static map from each collection
 * back to its ListBox lets one shared handler find the control.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.WPF.Extensions;

namespace Forward.Toolkit.WPF.Controls.Behaviors
{
	public static class ListBoxBehavior
	{
		public static readonly DependencyProperty AutoScrollToEndProperty =
			DependencyProperty.RegisterAttached("AutoScrollToEnd", typeof(bool), typeof(ListBox), new UIPropertyMetadata(false, OnAutoScrollToEndPropertyChanged));

		/// <summary>
		/// Holds a reference to each ListBox that has the property on, until it is turned off.
		/// </summary>
		private static readonly Dictionary<ItemCollection, ListBox> _uiContainer = new Dictionary<ItemCollection, ListBox>();

		public static bool GetAutoScrollToEnd(ListBox obj)
		{
			return (bool)obj.GetValue(AutoScrollToEndProperty);
		}

		public static void SetAutoScrollToEnd(ListBox obj, bool value)
		{
			obj.SetValue(AutoScrollToEndProperty, value);
		}

		private static ListBox GetUIContainer(ItemCollection obj)
		{
			// Returns null for a collection that is not in the map.
			return _uiContainer.GetValueOrDefault(obj, null);
		}

		private static void SetUIContainer(ItemCollection obj, ListBox value)
		{
			if (value == null)
			{
				_uiContainer.Remove(obj);

				return;
			}

			_uiContainer[obj] = value;
		}

		private static void OnAutoScrollToEndPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			NullObject.Do(
				d as ListBox,
				x =>
				{
					if ((bool)e.NewValue)
					{
						SetUIContainer(x.Items, x);
						((System.Collections.Specialized.INotifyCollectionChanged)x.Items).CollectionChanged += ListBoxBehavior_CollectionChanged;

						return;
					}

					SetUIContainer(x.Items, null);
					((System.Collections.Specialized.INotifyCollectionChanged)x.Items).CollectionChanged -= ListBoxBehavior_CollectionChanged;
				});
		}

		private static void ListBoxBehavior_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			var listBox = GetUIContainer(sender as ItemCollection);

			// Only Add scrolls; removals, moves and resets leave the position alone. The first
			// ScrollViewer found below the ListBox is used, and if none is found there is no
			// scroll.
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
			{
				NullObject.Do(
					listBox.Descendants<ScrollViewer>().FirstOrDefault(),
					x => x.ScrollToEnd());
			}
		}
	}
}
