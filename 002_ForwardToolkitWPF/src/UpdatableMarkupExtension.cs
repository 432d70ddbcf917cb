namespace Forward.Toolkit.WPF
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Markup;

    /// <summary>
    /// A markup extension that remembers its target, so that its value can be provided again
    /// (UpdateValue) while the target is loaded.
    /// </summary>
    public abstract class UpdatableMarkupExtension : MarkupExtension
    {
        private object _targetObject;
        private object _targetProperty;

        public sealed override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (target != null)
            {
                // Inside a template the target is a shared placeholder: the extension itself is
                // returned, so that each templated element provides its own value.
                if (target.TargetObject != null && target.TargetObject.GetType().FullName == "System.Windows.SharedDp")
                {
                    return this;
                }

                _targetObject = target.TargetObject;
                _targetProperty = target.TargetProperty;

                if (_targetObject is FrameworkElement element)
                {
                    element.Loaded += (s, e) => OnTargetObjectLoaded();
                    element.Unloaded += (s, e) => OnTargetObjectUnloaded();
                }
                else if (_targetObject is FrameworkContentElement contentElement)
                {
                    contentElement.Loaded += (s, e) => OnTargetObjectLoaded();
                    contentElement.Unloaded += (s, e) => OnTargetObjectUnloaded();
                }
            }

            return ProvideDynamicValue();
        }

        protected abstract object ProvideDynamicValue();

        protected virtual void OnTargetObjectLoaded()
        {
        }

        protected virtual void OnTargetObjectUnloaded()
        {
        }

        /// <summary>Provides the value again and sets it on the target.</summary>
        protected void UpdateValue()
        {
            var value = ProvideDynamicValue();
            if (_targetObject is DependencyObject dependencyObject && _targetProperty is DependencyProperty dependencyProperty)
            {
                if (dependencyObject.CheckAccess())
                    dependencyObject.SetValue(dependencyProperty, value);
                else
                    dependencyObject.Dispatcher.BeginInvoke(new Action(() => dependencyObject.SetValue(dependencyProperty, value)));
            }
            else if (_targetObject != null && _targetProperty is PropertyInfo property)
            {
                property.SetValue(_targetObject, value, null);
            }
        }
    }
}
