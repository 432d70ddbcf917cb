/*
 * Adds two opt-in features to a PasswordBox: a two-way binding for its Password and selecting all
 * text on focus. Setting PasswordBinding builds a DependencyPropertyProxy<string> that holds the
 * binding and stores it in the private Proxy attached property. It then wires two handlers so that
 * edits in the box flow to the proxy and proxy changes flow back to the box. An equality check on
 * each side stops a write from echoing back. SelectAllOnFocus only adds or removes a GotFocus
 * handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.WPF.Internal;

namespace Forward.Toolkit.WPF.Controls.Behaviors
{
    public static class PasswordBoxBehavior
    {
        /// <summary>
        /// Private per-box slot for the proxy. The PasswordChanged handler only receives the box as
        /// sender, so it reads the proxy back from here.
        /// </summary>
        private static readonly DependencyProperty ProxyProperty =
            DependencyProperty.RegisterAttached(
                "Proxy", typeof (DependencyPropertyProxy<string>),
                typeof (PasswordBox), new UIPropertyMetadata(null));

        /// <summary>
        /// Stores a Binding object as its value; the change callback applies it to a proxy instead
        /// of binding this property itself.
        /// </summary>
        public static readonly DependencyProperty PasswordBindingProperty =
            DependencyProperty.RegisterAttached("PasswordBinding", typeof (Binding), typeof (PasswordBox), new UIPropertyMetadata(null, Listener.OnPasswordBindingPropertyChanged));

        private static class Listener
        {
            /// <summary>
            /// A new value that is not a Binding becomes null through the 'as' cast, so clearing
            /// the property or setting another type takes the detach path.
            /// </summary>
            public static void OnPasswordBindingPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
            {
                obj.IfIsOfType<PasswordBox>(x => SetupListening(x, e.NewValue as Binding));
            }

            /// <summary>
            /// A non-null binding builds a fresh proxy and subscribes both handlers. Null removes
            /// the stored proxy's bindings and both subscriptions, so a proxy must already be
            /// stored.
            /// </summary>
            public static void SetupListening(PasswordBox passwordBox, Binding binding)
            {
                if (binding != null)
                {
                    // A replaced binding's proxy is detached first, so the box keeps one subscription.
                    if (GetProxy(passwordBox) != null)
                        SetupListening(passwordBox, null);
                    // The box is handed to the proxy so that ProxiedPasswordChanged can reach it
                    // through x.Control.
                    var proxy = new DependencyPropertyProxy<string>(passwordBox);
                    proxy.SetBinding(binding);
                    // The proxy is stored before PasswordChanged is subscribed, so the handler's
                    // GetProxy lookup can find it.
                    SetProxy(passwordBox, proxy);
                    passwordBox.PasswordChanged += PasswordChanged;
                    proxy.ValueChanged += ProxiedPasswordChanged;
                }
                else
                {
                    // The detached proxy stays in the Proxy property. A later binding finds it,
                    // runs this path again, and then replaces it.
                    var proxy = GetProxy(passwordBox);
                    proxy.RemoveAllBindings();
                    proxy.ValueChanged -= ProxiedPasswordChanged;
                    passwordBox.PasswordChanged -= PasswordChanged;
                }
            }

            /// <summary>
            /// Carries a value from the proxy to the box.
            /// </summary>
            private static void ProxiedPasswordChanged(object sender, System.EventArgs e)
            {
                sender.IfIsOfType<DependencyPropertyProxy<string>>(x => x.Control.IfIsOfType<PasswordBox>(t =>
                                                                                                           {
                                                                                                               // Setting Password raises PasswordChanged, which
                                                                                                               // compares again and finds the values equal. For
                                                                                                               // example, when the proxy gets "abc", the box is set
                                                                                                               // to "abc" and the echo stops there.
                                                                                                               if (t.Password != x.Value)
                                                                                                                   t.Password = x.Value;
                                                                                                           }));
            }

            /// <summary>
            /// Carries a value from the box to the proxy, writing only when CanSetValue is true and
            /// the two values differ.
            /// </summary>
            private static void PasswordChanged(object sender, RoutedEventArgs e)
            {
                sender.IfIsOfType<PasswordBox>(x =>
                                               GetProxy(x).Do(proxy =>
                                                              {
                                                                  if (proxy.CanSetValue && proxy.Value != x.Password)
                                                                      proxy.Value = x.Password;
                                                              }));
            }
        }

        /// <summary>
        /// Its change callback adds or removes the focus handler; GotFocus still checks the value
        /// before acting.
        /// </summary>
        public static readonly DependencyProperty SelectAllOnFocusProperty =
            DependencyProperty.RegisterAttached("SelectAllOnFocus", typeof (bool), typeof (PasswordBox), new UIPropertyMetadata(false, FocusManager.OnSelectAllOnFocusPropertyChanged));

        private static DependencyPropertyProxy<string> GetProxy(PasswordBox obj)
        {
            return (DependencyPropertyProxy<string>) obj.GetValue(ProxyProperty);
        }

        private static void SetProxy(PasswordBox obj, DependencyPropertyProxy<string> value)
        {
            obj.SetValue(ProxyProperty, value);
        }

        public static Binding GetPasswordBinding(PasswordBox obj)
        {
            return (Binding) obj.GetValue(PasswordBindingProperty);
        }

        public static void SetPasswordBinding(PasswordBox obj, Binding value)
        {
            obj.SetValue(PasswordBindingProperty, value);
        }

        public static bool GetSelectAllOnFocus(PasswordBox obj)
        {
            return (bool) obj.GetValue(SelectAllOnFocusProperty);
        }

        public static void SetSelectAllOnFocus(PasswordBox obj, bool value)
        {
            obj.SetValue(SelectAllOnFocusProperty, value);
        }

        private static class FocusManager
        {
            public static void OnSelectAllOnFocusPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
            {
                obj.IfIsOfType<PasswordBox>(x =>
                                            {
                                                // The callback runs only when the value actually
                                                // changes, so repeated true settings add the handler
                                                // just once. False removes it, and removing a
                                                // handler that was never added has no effect.
                                                if (((bool?)e.NewValue) == true)
                                                    x.GotFocus += GotFocus;
                                                else
                                                    x.GotFocus -= GotFocus;
                                            });
            }

            private static void GotFocus(object sender, RoutedEventArgs e)
            {
                // Reads the property again when focus arrives instead of trusting the subscription
                // alone.
                sender.IfIsOfType<PasswordBox>(x =>
                                               {
                                                   if (GetSelectAllOnFocus(x))
                                                       x.SelectAll();
                                               });
            }
        }
    }
}
