/*
 * Attached properties that adjust ComboBox behaviour. MaxDropDownItems sizes the drop-down to a
 * number of rows from the first item's rendered height each time it opens.
 * ResetCursorPositionOnFocusLost clears the editable text's selection on focus loss.
 * ChangeSelectionOnTextChanged drops the selected item once the typed text no longer matches it.
 * ShowDefaultTextFix writes back the text captured at Loaded whenever no item is selected, and a
 * private per-combo flag keeps the events raised by its own text and visibility changes from
 * re-entering it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.WPF.Extensions;

namespace Forward.Toolkit.WPF.Controls.Extensions
{
	public static class ComboBoxEx
	{
		public static readonly DependencyProperty MaxDropDownItemsProperty =
			DependencyProperty.RegisterAttached("MaxDropDownItems", typeof(int), typeof(ComboBoxEx),
				new PropertyMetadata(OnMaxDropDownItemsPropertyChanged));

		public static readonly DependencyProperty ResetCursorPositionOnFocusLostProperty =
			DependencyProperty.RegisterAttached("ResetCursorPositionOnFocusLost", typeof(bool), typeof(ComboBoxEx), new UIPropertyMetadata(false, OnResetCursorPositionOnFocusLostPropertyChanged));

		/// <summary>
		/// Text captured at each Loaded, which PatchText writes back.
		/// </summary>
		private static readonly DependencyProperty _defaultTextProperty = DependencyProperty.RegisterAttached("_defaultText", typeof(string), typeof(ComboBoxEx), new UIPropertyMetadata(""));

		public static readonly DependencyProperty ShowDefaultTextFixProperty =
			DependencyProperty.RegisterAttached("ShowDefaultTextFix", typeof(bool), typeof(ComboBoxEx), new UIPropertyMetadata(false, OnShowDefaultTextFixPropertyChanged));

		public static readonly DependencyProperty ChangeSelectionOnTextChangedProperty =
			DependencyProperty.RegisterAttached("ChangeSelectionOnTextChanged", typeof(bool), typeof(ComboBoxEx), new UIPropertyMetadata(false, OnChangeSelectionOnTextChangedProperty));

		private static readonly DependencyProperty PatchingModeProperty = DependencyProperty.RegisterAttached("PatchingMode", typeof(bool), typeof(ComboBoxEx), new UIPropertyMetadata(false));

		public static int GetMaxDropDownItems(DependencyObject obj)
		{
			return (int)obj.GetValue(MaxDropDownItemsProperty);
		}

		public static void SetMaxDropDownItems(DependencyObject obj, int value)
		{
			obj.SetValue(MaxDropDownItemsProperty, value);
		}

		public static bool GetChangeSelectionOnTextChanged(DependencyObject obj)
		{
			return (bool)obj.GetValue(ChangeSelectionOnTextChangedProperty);
		}

		public static void SetChangeSelectionOnTextChanged(DependencyObject obj, bool value)
		{
			obj.SetValue(ChangeSelectionOnTextChangedProperty, value);
		}

		private static void OnChangeSelectionOnTextChangedProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			NullObject.IfIsOfType<ComboBox>(d, cbx =>
			{
				// Workaround to expand template
				cbx.ApplyTemplate();

				// True subscribes to the editable TextBox's TextChanged, while false or a non-bool
				// unsubscribes; if no TextBox is found, nothing happens.
				var action = new Action(() =>
				{
					if (e.NewValue as bool? ?? false)
					{
						// Hack
						NullObject.Do(
							GetTextBox(cbx),
							x => x.TextChanged += cbx_TextChanged);

						return;
					}

					// Release hack
					NullObject.Do(
						GetTextBox(cbx),
						x => x.TextChanged -= cbx_TextChanged);
				});

				// Before the combo is loaded, the action is deferred to Loaded; the handler
				// removes itself first, so it runs only once.
				if (!cbx.IsLoaded)
				{
					RoutedEventHandler loaded = null;

					loaded = (s, ee) =>
					{
						cbx.Loaded -= loaded;
						action();
					};

					cbx.Loaded += loaded;

					return;
				}

				action();
			});
		}

		private static TextBox GetTextBox(ComboBox cbx)
		{
			// The template part is looked up by name first; failing that, the first TextBox
			// anywhere below the combo is used.
			return cbx.FindName("PART_EditableTextBox") as TextBox
			       ?? cbx.Descendants<TextBox>().FirstOrDefault();
		}

		private static void cbx_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The sender is the TextBox, so the owning ComboBox is found by walking up the tree.
			var comboBox = (sender as DependencyObject).AncestorsAndSelf<ComboBox>().FirstOrDefault();
			if (comboBox != null)
			{
				var selectedText = NullObject.Return(comboBox.SelectedItem, t => t.ToString(), null);
				// Example: "Apple" is selected and the user types "Appl"; the texts differ, so the
				// selection is cleared. The typed text is saved and written back because clearing
				// SelectedItem can change the editable text.
				if (selectedText != comboBox.Text)
				{
					var textBox = GetTextBox(comboBox);
					var tmp = textBox.Text;
					comboBox.SelectedItem = null;
					textBox.Text = tmp;
				}
			}
		}

		private static bool GetPatchingMode(ComboBox obj)
		{
			return (bool)obj.GetValue(PatchingModeProperty);
		}

		private static void SetPatchingMode(ComboBox obj, bool value)
		{
			obj.SetValue(PatchingModeProperty, value);
		}

		public static bool GetResetCursorPositionOnFocusLost(DependencyObject obj)
		{
			return (bool)obj.GetValue(ResetCursorPositionOnFocusLostProperty);
		}

		public static void SetResetCursorPositionOnFocusLost(DependencyObject obj, bool value)
		{
			obj.SetValue(ResetCursorPositionOnFocusLostProperty, value);
		}

		private static void OnResetCursorPositionOnFocusLostPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			NullObject.IfIsOfType<ComboBox>(
				obj,
				x =>
				{
					if ((bool)e.NewValue)
					{
						x.LostFocus += Cbx_LostFocus;

						return;
					}

					x.LostFocus -= Cbx_LostFocus;
				});
		}

		/// <summary>
		/// On losing focus, moves the caret to the start with an empty selection.
		/// </summary>
		private static void Cbx_LostFocus(object sender, RoutedEventArgs e)
		{
			NullObject.IfIsOfType<ComboBox>(
				sender,
				x => NullObject.Do(
					x.Descendants<TextBox>().FirstOrDefault(t => t.Name == "PART_EditableTextBox"),
					textBox => textBox.Select(0, 0)));
		}

		private static void OnMaxDropDownItemsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			NullObject.IfIsOfType<ComboBox>(
				obj,
				box =>
				{
					// Example: a value of 8 subscribes the handler and, if the list is already
					// open, sizes it at once; 0, the int default, or less unsubscribes.
					if ((e.NewValue as int? ?? 0) > 0)
					{
						box.DropDownOpened += UpdateHeight;

						if (box.IsDropDownOpen)
						{
							UpdateHeight(box, null);
						}

						return;
					}

					box.DropDownOpened -= UpdateHeight;
				});
		}

		private static void UpdateHeight(object sender, System.EventArgs e)
		{
			NullObject.IfIsOfType<ComboBox>(
				sender,
				box => box.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input,
					new Action(() =>
					{
						var itemUI = box.ItemContainerGenerator.ContainerFromIndex(0) as UIElement;

						// A missing or zero-height first container leaves the height unchanged.
						// Example: 20-pixel rows and MaxDropDownItems 8 give 160.
						if (itemUI != null && itemUI.RenderSize.Height > 0)
						{
							box.MaxDropDownHeight = itemUI.RenderSize.Height * GetMaxDropDownItems(box);
						}
					})));
		}

		private static string GetDefaultText(ComboBox obj)
		{
			return (string)obj.GetValue(_defaultTextProperty);
		}

		private static void SetDefaultText(ComboBox obj, string value)
		{
			obj.SetValue(_defaultTextProperty, value);
		}

		public static bool GetShowDefaultTextFix(DependencyObject obj)
		{
			return (bool)obj.GetValue(ShowDefaultTextFixProperty);
		}

		public static void SetShowDefaultTextFix(DependencyObject obj, bool value)
		{
			obj.SetValue(ShowDefaultTextFixProperty, value);
		}

		private static void OnShowDefaultTextFixPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			NullObject.IfIsOfType<ComboBox>(
				obj,
				x =>
				{
					// Three of these handlers lead into PatchText; Loaded instead records the
					// default text.
					var add = (bool)e.NewValue;
					if (add)
					{
						x.Loaded += x_Loaded;
						x.LostFocus += x_LostFocus;
						x.IsVisibleChanged += x_IsVisibleChanged;
						x.SelectionChanged += x_SelectionChanged;
					}
					else
					{
						x.Loaded -= x_Loaded;
						x.LostFocus -= x_LostFocus;
						x.IsVisibleChanged -= x_IsVisibleChanged;
						x.SelectionChanged -= x_SelectionChanged;
					}
				});
		}

		private static void x_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			PatchText(sender);
		}

		private static void x_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			PatchText(sender);
		}

		private static void PatchText(object sender)
		{
			var cbx = (ComboBox)sender;
			// Patches only a loaded combo with no selection, and never from inside its own patch.
			if (cbx.IsLoaded
				&& cbx.SelectedItem == null
				&& !GetPatchingMode(cbx))
			{
				SetPatchingMode(cbx, true);
				try
				{
					// Each visibility toggle raises IsVisibleChanged, which calls PatchText again;
					// the patching flag makes that nested call return.
					cbx.Visibility = Visibility.Hidden;
					cbx.Text = GetDefaultText(cbx);
					cbx.Visibility = Visibility.Visible;
				}
				finally
				{
					// Cleared in finally so a throwing Text setter does not block later patches.
					SetPatchingMode(cbx, false);
				}
			}
		}

		private static void x_Loaded(object sender, RoutedEventArgs e)
		{
			var cbx = (ComboBox)sender;
			SetDefaultText(cbx, cbx.Text);
		}

		private static void x_LostFocus(object sender, RoutedEventArgs e)
		{
			PatchText(sender);
		}
	}
}
