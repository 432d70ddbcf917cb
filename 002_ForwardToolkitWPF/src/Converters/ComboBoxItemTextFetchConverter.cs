/*
 * Multi-binding converter that yields the display text of a ComboBox item: values[0] is the item,
 * values[1] the ComboBox and the optional values[2] its ComboBoxItem container. The item's
 * DisplayMemberPath property is read, then formatted with ItemStringFormat, and the result's
 * ToString is returned. When a container is supplied, a PropertyChangeTracer is stored on it
 * through an attached property. The tracer listens to the item's PropertyChanged and resets the
 * container's Content so the text is fetched again. Each conversion disposes the tracer already on
 * that container before attaching a new one.
 */
namespace Forward.Toolkit.WPF.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Reflection;
    using System.ComponentModel;
    using Forward.Toolkit.Extensions;

    public class ComboBoxItemTextFetchConverter : MultiConverterBase
    {
        /// <summary>
        /// Holds the current tracer of a ComboBoxItem, so a later Convert can find it and unhook
        /// it.
        /// </summary>
        public static readonly DependencyProperty PropertyChangeTracerProperty = DependencyProperty.RegisterAttached("PropertyChangeTracer", typeof(PropertyChangeTracer), typeof(ComboBoxItemTextFetchConverter), new UIPropertyMetadata(null));

        private static PropertyChangeTracer GetPropertyChangeTracer(ComboBoxItem obj) { return (PropertyChangeTracer)obj.GetValue(PropertyChangeTracerProperty); }
        private static void SetPropertyChangeTracer(ComboBoxItem obj, PropertyChangeTracer value) { obj.SetValue(PropertyChangeTracerProperty, value); }

        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length == 0) return null;
            // Only string targets are served; any other target type, like an empty values array,
            // yields null.
            if (targetType != typeof(string)) return null;

            object result = values[0];
            // With only the item bound, no ComboBox is known, so the item's own ToString is
            // returned.
            if (values.Length > 1)
            {
                if (result != null)
                {

                    // values[1] is used without a null check, so the second binding must resolve
                    // to a ComboBox.
                    var cb = values[1] as ComboBox;
                    var memberPath = cb.DisplayMemberPath;
                    var itemStringFormat = cb.ItemStringFormat;

                    if (!string.IsNullOrEmpty(memberPath))
                    {
                        var hasChanged = false;
                        if (values.Length > 2)
                        {
                            var cbi = values[2] as ComboBoxItem;
                            if (cbi != null)
                            {
                                var propertyChangeTracer = GetPropertyChangeTracer(cbi);
                                // Unhooking the previous tracer stops an earlier item from still
                                // resetting this container's Content.
                                propertyChangeTracer.Do(x => x.Dispose());

                                // IsSet is false when the item's type has no public instance
                                // property of that name.
                                var tracer = new PropertyChangeTracer(result, memberPath, cbi);
                                if (tracer.IsSet)
                                {
                                    SetPropertyChangeTracer(cbi, tracer);
                                    result = tracer.Value;
                                    hasChanged = true;
                                }
                                else
                                {
                                    // Unhooks the tracer that is not kept.
                                    tracer.Dispose();
                                }
                            }
                        }

                        // Without a container, the property is read once by reflection; if no such
                        // property exists, the item itself stays the result.
                        if (!hasChanged)
                        {
                            var pi = result.GetType().GetProperty(memberPath, BindingFlags.Instance | BindingFlags.Public);
                            if (pi != null)
                            {
                                result = pi.GetValue(result, null);
                            }
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(itemStringFormat))
                    {
                        // For example, ItemStringFormat N2 and a value of 3.5 give 3.50, formatted
                        // with the current culture rather than the culture argument.
                        result = string.Format("{0:" + itemStringFormat + "}", result);
                    }
                }
            }
            return result.Return(x => x.ToString(), null);
        }

        /// <summary>
        /// Caches one property of one item and refreshes that cache and the container whenever the
        /// item reports a change.
        /// </summary>
        private class PropertyChangeTracer : NotifyableObject, IDisposable
        {
            public PropertyChangeTracer(object obj, string propName, ComboBoxItem cbi)
            {
                this._object = obj;
                this._propName = propName;
                this._cbi = cbi;
                this._propertyInfo = obj.GetType().GetProperty(propName, BindingFlags.Instance | BindingFlags.Public);
                // Reads the initial value; the subscription that follows is made only when the
                // item implements INotifyPropertyChanged.
                InvalidateValue();
                (obj as INotifyPropertyChanged).Do(x => x.PropertyChanged += PropertyChangedHandler);
            }

            private void InvalidateValue()
            {
                _value = this._propertyInfo.Return(x => x.GetValue(this._object, null), null);
            }

            private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
            {
                // A null or empty PropertyName means every property may have changed, so it also
                // triggers a refresh.
                if (e.PropertyName == _propName || string.IsNullOrEmpty(e.PropertyName))
                {
                    InvalidateValue();
                    OnPropertyChanged(() => Value);
                    // Setting Content to null and then back is needed because assigning the same
                    // object again raises no change, and the text binding would not run again.
                    _cbi.Content = null;
                    _cbi.Content = _object;
                }
            }

            private readonly object _object;
            private readonly string _propName;
            private readonly ComboBoxItem _cbi;
            private object _value;
            private readonly PropertyInfo _propertyInfo;

            public object Object { get { return _object; } }

            /// <summary>
            /// The setter writes through to the item only when the property is writable, then
            /// notifies and puts the new value into Content.
            /// </summary>
            public object Value
            {
                get { return _value; }
                set
                {
                    if (!object.Equals(_value, value))
                    {
                        _value = value;
                        this._propertyInfo.If(x => x.CanWrite).Do(x => x.SetValue(this._object, value, null));
                        OnPropertyChanged(() => Value);
                        _cbi.Content = _value;
                    }
                }
            }

            public bool IsSet { get { return (this._propertyInfo != null); } }

            /// <summary>
            /// Only detaches the handler; the container's attached property keeps referring to this
            /// tracer until the next Convert replaces it.
            /// </summary>
            public void Dispose()
            {
                (_object as INotifyPropertyChanged).Do(x => x.PropertyChanged -= PropertyChangedHandler);
            }
        }

    }
}
