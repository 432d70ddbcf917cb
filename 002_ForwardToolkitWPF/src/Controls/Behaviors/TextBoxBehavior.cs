/*
 * Attached properties that filter and tidy what a user types into a WPF TextBox. Setting InputRule
 * attaches a key-down filter, a text-input filter or neither, and each filter blocks a keystroke
 * by marking its event handled. For the Mask rule, the first checked keystroke parses InputMask
 * into a chain of MaskItem objects linked through Next and caches the head in a private attached
 * property. That chain is then reused for every later key, so it reflects the mask in force at
 * that first keystroke. ReplaceCommaWithDot hooks TextChanged to rewrite commas, and
 * SelectAllOnFocus hooks GotFocus through the nested FocusManager.
 */
namespace Forward.Toolkit.WPF.Controls.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Forward.Toolkit.Extensions;

    using Key = System.Windows.Input.Key;

    public static partial class TextBoxBehavior
    {
        /// <summary>
        /// Defaults to false. Inside TextBoxBehavior the name FocusManager resolves to the nested
        /// private class, not System.Windows.Input.FocusManager, so that class's handler attaches
        /// or detaches the GotFocus hook.
        /// </summary>
        public static readonly DependencyProperty SelectAllOnFocusProperty =
            DependencyProperty.RegisterAttached("SelectAllOnFocus", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, FocusManager.OnSelectAllOnFocusPropertyChanged));

        /// <summary>
        /// Default mask ".*" has no special meaning for '*', which is looked up by GetKeyForChar
        /// like any literal character. Only the '.' part becomes the broad wildcard item.
        /// </summary>
        public static readonly DependencyProperty InputMaskProperty =
            DependencyProperty.RegisterAttached("InputMask", typeof(string), typeof(TextBoxBehavior), new UIPropertyMetadata(".*"));

        /// <summary>
        /// Private cache of the head of the parsed mask chain. It stays null until the first
        /// keystroke checked under the Mask rule.
        /// </summary>
        private static readonly DependencyProperty MaskItemsProperty =
            DependencyProperty.RegisterAttached("MaskItems", typeof(MaskItem), typeof(TextBoxBehavior), new UIPropertyMetadata(null));

        /// <summary>
        /// Defaults to AnyCharacters. The change callback runs only when the value changes, so a
        /// TextBox left at the default has no filter attached.
        /// </summary>
        public static readonly DependencyProperty InputRuleProperty =
                    DependencyProperty.RegisterAttached("InputRule", typeof(InputRule), typeof(TextBoxBehavior), new UIPropertyMetadata(InputRule.AnyCharacters, OnInputRulePropertyChanged));

        /// <summary>
        /// When true, the change callback attaches a TextChanged handler that turns commas into
        /// dots.
        /// </summary>
        public static readonly DependencyProperty ReplaceCommaWithDotProperty =
                    DependencyProperty.RegisterAttached("ReplaceCommaWithDot", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnReplaceCommaWithDotPropertyChanged));


        /// <summary>
        /// Typing the parameter as TextBox limits where this attached property can be set through
        /// the accessor, unlike the DependencyObject accessors below.
        /// </summary>
        public static bool GetSelectAllOnFocus(TextBox obj)
        {
            return (bool)obj.GetValue(SelectAllOnFocusProperty);
        }

        public static void SetSelectAllOnFocus(TextBox obj, bool value)
        {
            obj.SetValue(SelectAllOnFocusProperty, value);
        }


        public static string GetInputMask(DependencyObject obj)
        {
            return (string)obj.GetValue(InputMaskProperty);
        }

        public static void SetInputMask(DependencyObject obj, string value)
        {
            obj.SetValue(InputMaskProperty, value);
        }


        private static MaskItem GetMaskItems(DependencyObject obj)
        {
            return (MaskItem)obj.GetValue(MaskItemsProperty);
        }

        private static void SetMaskItems(DependencyObject obj, MaskItem value)
        {
            obj.SetValue(MaskItemsProperty, value);
        }

        public static InputRule GetInputRule(DependencyObject obj)
        {
            return (InputRule)obj.GetValue(InputRuleProperty);
        }

        public static void SetInputRule(DependencyObject obj, InputRule value)
        {
            obj.SetValue(InputRuleProperty, value);
        }

        /// <summary>
        /// Each branch removes both filter handlers before adding at most one, so only one filter
        /// is ever active. Reassigning the same rule doesn't add a second subscription.
        /// </summary>
        private static void OnInputRulePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as TextBox).Do(
                x =>
                    {
                        var inputRule = (InputRule)e.NewValue;

                        switch (inputRule)
                        {
                            case InputRule.AnyCharacters:
                                {
                                    // No filter stays attached, so every keystroke reaches the
                                    // TextBox.
                                    x.PreviewKeyDown -= x_PreviewKeyDown;
                                    x.PreviewTextInput -= PreviewTextInput;
                                    break;
                                }

                            case InputRule.Integer:
                            case InputRule.SignedInteger:
                            case InputRule.Mask:
                            case InputRule.SingleWord:
                            case InputRule.MultipleWords:
                                {
                                    // Removing before adding keeps one subscription when the rule
                                    // is set repeatedly; the Float filter no longer applies.
                                    x.PreviewTextInput -= PreviewTextInput;
                                    x.PreviewKeyDown -= x_PreviewKeyDown;
                                    x.PreviewKeyDown += x_PreviewKeyDown;
                                    break;
                                }

                            // Float checks the composed character rather than the key code, so the
                            // test sees the actual '-' or '.' the user produced.
                            case InputRule.Float:
                                {
                                    x.PreviewKeyDown -= x_PreviewKeyDown;
                                    x.PreviewTextInput -= PreviewTextInput;
                                    x.PreviewTextInput += PreviewTextInput;
                                    break;
                                }
                            default:
                                {
                                    // Any other InputRule value throws from inside the property
                                    // change.
                                    throw new System.NotSupportedException();
                                }
                        }
                    });
        }

        /// <summary>
        /// Only the first character of the composed text is checked. A '-' passes only with the
        /// caret at 0, and a '.' passes only after position 0 while the text has no dot yet. For
        /// example, "12" with the caret at 2 accepts '.', and "1.2" rejects a second '.'.
        /// char.IsNumber also accepts Unicode numeric characters beyond 0-9.
        /// </summary>
        private static void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            (sender as TextBox).Do(
                x =>
                    {
                        var newText = e.Text.First();
                        var isAllowed = char.IsNumber(newText) || (newText == '-' && x.SelectionStart == 0) || (newText == '.' &&
                                                                                                                x.SelectionStart > 0 &&
                                                                                                                !x.Text.Contains('.'));
                        // Handling the event stops the character before it reaches the TextBox
                        // text.
                        e.Handled = !isAllowed;
                    });
        }

        /// <summary>
        /// The rule is read again on every key, so it always follows the current InputRule value.
        /// Command keys pass under every rule before the switch is reached.
        /// </summary>
        private static void x_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            (sender as TextBox).Do(
                x =>
                    {
                        var inputRule = GetInputRule(x);

                        var allowed = IsCommandKey(e);

                        if (!allowed)
                        {
                            switch (inputRule)
                            {
                                case InputRule.MultipleWords:
                                    {
                                        // Only Key values are compared, with no modifier check.
                                        // Letters, top-row and keypad digits, space and several
                                        // OEM punctuation keys pass.
                                        allowed = ((e.Key >= Key.A && e.Key <= Key.Z) || (e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.Space ||
                                                   e.Key == Key.OemPeriod || e.Key == Key.OemComma || e.Key == Key.Subtract ||
                                                   e.Key == Key.Oem1 || e.Key == Key.Oem7 || e.Key == Key.OemMinus || e.Key == Key.Oem4 ||
                                                   e.Key == Key.Oem6 || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9));
                                    }
                                    break;
                                case InputRule.SingleWord:
                                    {
                                        // Same as MultipleWords but without space, period, comma
                                        // or the bracket and quote OEM keys, so the text stays one
                                        // token.
                                        allowed = ((e.Key >= Key.A && e.Key <= Key.Z) || (e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.Subtract ||
                                                   e.Key == Key.OemMinus || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9));
                                    }
                                    break;
                                case InputRule.Mask:
                                    {
                                        // Delegates to the cached mask chain, checked at the caret
                                        // position.
                                        allowed = ValidateInputByRegex(x, e);
                                    }
                                    break;
                                case InputRule.Integer:
                                    {
                                        // Because && binds tighter than ||, this reads as: keypad
                                        // digit, or top-row digit while Shift is not held.
                                        // Shift+5, for example, is rejected.
                                        allowed = (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) == 0 && (e.Key >= Key.D0 && e.Key <= Key.D9);
                                    }
                                    break;
                                case InputRule.SignedInteger:
                                    {
                                        // A minus is accepted only in the sign place: the text is
                                        // empty, or the caret is at 0 and either a selection will
                                        // be replaced or the text doesn't start with '-' or '+'. A
                                        // digit is accepted there or anywhere after position 0.
                                        // For example, with "5" and the caret at 0, typing 3 is
                                        // accepted, but with "-5" and the caret at 0 it is
                                        // rejected.
                                        var signPlace = x.Text.Length == 0 || (x.SelectionStart == 0 && (x.SelectionLength > 0 || (x.Text[0] != '-' && x.Text[0] != '+')));
                                        // For example, with an empty text the caret is in the sign
                                        // place, so '-' and digits pass. With "12" and the caret
                                        // at 1, a digit passes but '-' is rejected. A minus comes
                                        // from the keypad Subtract key or from an unshifted
                                        // OemMinus.
                                        allowed = (signPlace || x.SelectionStart > 0) && ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) == 0 && (e.Key >= Key.D0 && e.Key <= Key.D9))
                                                  || signPlace && (e.Key == Key.Subtract || (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) == 0 && e.Key == Key.OemMinus);
                                    }
                                    break;
                                default:
                                    {
                                        // AnyCharacters and Float never attach this handler, so
                                        // reaching here means an unlisted rule value.
                                        throw new NotSupportedException();
                                    }
                            }
                        }

                        // A handled KeyDown keeps the key from producing text in the TextBox.
                        e.Handled = !allowed;
                    });
        }

        /// <summary>
        /// The caret position is used as the index into the mask. A null or whitespace mask allows
        /// every key and caches nothing, so it is read again on each keystroke. A malformed mask
        /// throws from ParseInputMask inside the key handler.
        /// </summary>
        private static bool ValidateInputByRegex(TextBox textBox, KeyEventArgs e)
        {
            var inputPos = textBox.SelectionStart;
            var maskItem = GetMaskItems(textBox);
            if (maskItem == null)
            {
                var inputMask = GetInputMask(textBox);
                if (string.IsNullOrWhiteSpace(inputMask))
                {
                    return true;
                }

                maskItem = MaskItem.ParseInputMask(inputMask);

                // Storing the parsed head means parsing happens only once per TextBox.
                SetMaskItems(textBox, maskItem);
            }

            // IsKeyValidAt receives the raw key and caret index; how it walks the chain is decided
            // there.
            return maskItem.IsKeyValidAt(e.Key, inputPos);
        }

        /// <summary>
        /// Navigation, editing and toggle keys such as arrows, Home/End, Delete, Back, Tab,
        /// PageUp/PageDown (Prior/Next), NumLock and CapsLock always pass. This lets the user move
        /// and correct text under any rule.
        /// </summary>
        private static bool IsCommandKey(KeyEventArgs e)
        {
            return (e.Key == Key.Escape || e.Key == Key.Return || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Home || e.Key == Key.End || e.Key == Key.Delete || e.Key == Key.Prior || e.Key == Key.Next || e.Key == Key.Tab || e.Key == Key.NumLock || e.Key == Key.Capital) || e.Key == Key.Back;
        }

        public static bool GetReplaceCommaWithDot(DependencyObject obj)
        {
            return (bool)obj.GetValue(ReplaceCommaWithDotProperty);
        }

        public static void SetReplaceCommaWithDot(DependencyObject obj, bool value)
        {
            obj.SetValue(ReplaceCommaWithDotProperty, value);
        }

        /// <summary>
        /// Removing first keeps a single subscription when true is set again. Setting false leaves
        /// none.
        /// </summary>
        private static void OnReplaceCommaWithDotPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as TextBox).Do(
                x =>
                    {
                        var isReplace = (bool)e.NewValue;
                        x.TextChanged -= ReplaceCommaWithDotOnTextChanged;
                        if (isReplace)
                            x.TextChanged += ReplaceCommaWithDotOnTextChanged;
                    });
        }

        /// <summary>
        /// Writing x.Text raises TextChanged again. The second pass finds no comma and changes
        /// nothing, which ends the re-entry. For example, "1,5" becomes "1.5" with the caret at 3.
        /// </summary>
        private static void ReplaceCommaWithDotOnTextChanged(object sender, TextChangedEventArgs e)
        {
            (sender as TextBox).Do(x =>
            {
                var isReplace = GetReplaceCommaWithDot(x);
                if (isReplace)
                {
                    if (x.Text.Count(a => a == ',') != 0)
                    {
                        x.Text = x.Text.Replace(',', '.');
                        // The caret is placed after the rewritten text so typing continues at the
                        // end.
                        x.CaretIndex = x.Text.Length;
                    }
                }
            });
        }


        private static class FocusManager
        {
            /// <summary>
            /// Remove-then-add gives at most one GotFocus subscription however often true is set.
            /// Only TextBox targets are handled.
            /// </summary>
            public static void OnSelectAllOnFocusPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
            {
                obj.IfIsOfType(
                    (TextBox x) =>
                        {
                            if (e.NewValue as bool? == true)
                            {
                                x.GotFocus -= GotFocus;
                                x.GotFocus += GotFocus;
                            }
                            else
                            {
                                x.GotFocus -= GotFocus;
                            }
                        });
            }

            /// <summary>
            /// The property is checked again at focus time, so a value turned off after subscribing
            /// stops the select-all.
            /// </summary>
            private static void GotFocus(object sender, RoutedEventArgs e)
            {
                sender.IfIsOfType(
                    (TextBox x) =>
                        {
                            if (GetSelectAllOnFocus(x))
                            {
                                x.SelectAll();
                            }
                        });
            }
        }

        private partial class MaskItem
        {
            /// <summary>
            /// Keys accepted at this mask position, fixed when the parser creates the item.
            /// </summary>
            private readonly Key[] _allowedKeys;

            private MaskItem(Key[] keys)
            {
                this._allowedKeys = keys;
            }

            public int MinRepetitionCount { get; private set; }

            public int MaxRepetitionCount { get; private set; }

            public Key[] AllowedKeys
            {
                get
                {
                    return this._allowedKeys;
                }
            }

            /// <summary>
            /// Set by the parser on the previous item, so the chain follows mask order.
            /// </summary>
            public MaskItem Next { get; private set; }

            /// <summary>
            /// Parses the mask from its first character, one item per token, linked through Next.
            /// An empty mask gives null.
            /// </summary>
            public static MaskItem ParseInputMask(string mask)
            {
                // The single enumerator is shared by every recursive call, so each call resumes
                // where the previous one stopped.
                var enumerator = mask.GetEnumerator();
                return ParseInputMask(enumerator, null);
            }

            /// <summary>
            /// Each call consumes one token, or one bracketed group, from the enumerator, parses the
            /// rest after it and returns null once the input is exhausted.
            /// </summary>
            private static MaskItem ParseInputMask(IEnumerator<char> c, MaskItem prev)
            {
                if (!c.MoveNext())
                {
                    return null;
                }

                // Collects the keys for the one item this call builds.
                var keys = new List<Key>();

                // While inside a group the loop keeps reading characters into the same item. For
                // example, "[ab]c" gives an item {A, B}, because ']' clears the flag and ends the
                // loop. The next call then builds {C}.
                var insideGroup = false;

                while (true)
                {
                    switch (c.Current)
                    {
                        // \w adds letters, \d adds digits and \s adds whitespace keys. Any other
                        // escaped character is taken literally, so "\." adds only OemPeriod, while
                        // a bare '.' adds the broad set.
                        case '\\':
                            {
                                if (!c.MoveNext())
                                {
                                    // A mask ending in a lone backslash throws here.
                                    throw new Exception("Unexpected excape sequence end");
                                }

                                switch (c.Current)
                                {
                                    case 'W':
                                    case 'w':
                                        {
                                            AddAlphabetical(keys);
                                        }
                                        break;
                                    case 'D':
                                    case 'd':
                                        {
                                            AddDecimals(keys);
                                        }
                                        break;
                                    case 'S':
                                    case 's':
                                        {
                                            AddWhitespaces(keys);
                                        }
                                        break;
                                    default:
                                        {
                                            keys.AddIfUnique(GetKeyForChar(c.Current));
                                        }
                                        break;
                                }
                            }
                            break;
                        case '[':
                            {
                                // Nested brackets are rejected with FormatException.
                                if (insideGroup)
                                {
                                    throw new FormatException();
                                }

                                insideGroup = true;
                            }
                            break;
                        case ']':
                            {
                                insideGroup = false;
                            }
                            break;

                        // '+' adds no keys. Outside a group it still ends the item, which then has
                        // an empty key array.
                        case '+':
                            {
                            }
                            break;

                        // Bare '.' is a wildcard made of whitespace, digit, letter and punctuation
                        // keys.
                        case '.':
                            {
                                AddWhitespaces(keys);
                                AddDecimals(keys);
                                AddAlphabetical(keys);
                                AddPunctuation(keys);
                            }
                            break;
                        default:
                            {
                                keys.AddIfUnique(GetKeyForChar(c.Current));
                            }
                            break;
                    }

                    // Inside a group the next character belongs to the same item.
                    if (!insideGroup || !c.MoveNext())
                    {
                        break;
                    }
                }

                // The item is linked to prev before recursing, and the item is returned. The
                // public overload therefore gets the head, and recursion depth equals the number
                // of items.
                var item = new MaskItem(keys.ToArray());
                prev.Do(x => x.Next = item);
                ParseInputMask(c, item);
                return item;
            }

            /// <summary>
            /// OEM punctuation keys accepted by the '.' wildcard.
            /// </summary>
            private static void AddPunctuation(List<Key> keys)
            {
                keys.AddIfUnique(Key.OemPeriod);
                keys.AddIfUnique(Key.OemComma);
                keys.AddIfUnique(Key.Oem1);
                keys.AddIfUnique(Key.OemMinus);
                keys.AddIfUnique(Key.Oem5);
                keys.AddIfUnique(Key.OemPeriod);
                keys.AddIfUnique(Key.OemPlus);
                keys.AddIfUnique(Key.Oem2);
                keys.AddIfUnique(Key.Oem7);
                keys.AddIfUnique(Key.Oem3);
                keys.AddIfUnique(Key.Oem102);
                keys.AddIfUnique(Key.Oem6);
                keys.AddIfUnique(Key.Oem4);
            }

            private static void AddWhitespaces(List<Key> keys)
            {
                keys.AddIfUnique(Key.Space);
                keys.AddIfUnique(Key.Return);
                keys.AddIfUnique(Key.Enter);
                keys.AddIfUnique(Key.Tab);
            }

            private static void AddDecimals(List<Key> keys)
            {
                // Relies on D0–D9 and NumPad0–NumPad9 being consecutive in Key, so each Range of
                // 10 yields all ten digit keys.
                keys.AddJustUnique(Enumerable.Range((int)Key.D0, 10).Select(x => (Key)x));
                keys.AddJustUnique(Enumerable.Range((int)Key.NumPad0, 10).Select(x => (Key)x));
            }

            private static void AddAlphabetical(List<Key> keys)
            {
                // 'Z' - 'A' + 1 is 26, covering Key.A through Key.Z, which are consecutive.
                keys.AddJustUnique(Enumerable.Range((int)Key.A, 'Z' - 'A' + 1).Select(x => (Key)x));
            }

            private static Key GetKeyForChar(char c)
            {
                // These four characters are not Key names, so they are mapped to their OEM keys
                // explicitly.
                switch (c)
                {
                    case '.':
                        return Key.OemPeriod;
                    case ',':
                        return Key.OemComma;
                    case ':':
                        return Key.Oem1;
                    case '|':
                        return Key.Oem5;
                    default:
                        {
                            Key key;
                            // A digit gives its digit key. Other characters are parsed
                            // case-insensitively as a Key name, so 'a' gives Key.A. A character
                            // that matches no name gives Key.None.
                            if (c >= '0' && c <= '9') return Key.D0 + (c - '0');
                            return Enum.TryParse(c.ToString(), true, out key) ? key : Key.None;
                        }
                }
            }
        }
    }
}
