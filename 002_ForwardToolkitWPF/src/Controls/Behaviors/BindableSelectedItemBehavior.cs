using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Forward.Toolkit.WPF.Controls.Behaviors
{
	/// <summary>
	/// describes the type of a behavior that works with a TreeView control
	/// </summary>
	public class BindableSelectedItemBehavior : Behavior<TreeView>
	{
		#region SelectedItem Property

		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		public static readonly DependencyProperty SelectedItemProperty =
			DependencyProperty.Register("SelectedItem", typeof(object), typeof(BindableSelectedItemBehavior), new UIPropertyMetadata(null, OnSelectedItemChanged));

		/// <summary>
		/// Selects in the tree only when the new value is a TreeViewItem. Data items set from a
		/// binding do not change the tree selection.
		/// </summary>
		private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var item = e.NewValue as TreeViewItem;
			if (item != null)
			{
				item.SetValue(TreeViewItem.IsSelectedProperty, true);
			}
		}

		#endregion //SelectedItem Property

		/// <summary>
		/// called after the behavior is attached to an AssociatedObject
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();

			//add the event handler for the SelectedItemChanged event
			AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
		}

		/// <summary>
		/// called when the behavior is being detached from its AssociatedObject, but before it has actually occurred
		/// </summary>
		protected override void OnDetaching()
		{
			base.OnDetaching();

			//remove the event handler for the SelectedItemChanged event
			if (AssociatedObject != null)
			{
				AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
			}
		}

		/// <summary>
		/// event handler for the SelectedItemChanged event which will set the value of the SelectedItem property
		/// </summary>
		/// <param name="sender">the object where the event handler is attached</param>
		/// <param name="e">the event data</param>
		private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			//update the SelectedItem of the behavior
			SelectedItem = e.NewValue;
		}
	}
}
