namespace Forward.Toolkit.WPF.Extensions
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Markup;
    using System.Xaml;

    using Forward.Toolkit.Extensions;

    using JetBrains.Annotations;

    /// <summary>
    /// Provides extension method for <see cref="IServiceProvider"/> to retrieve several common services.
    /// </summary>
    public static class IServiceProviderExtensions
    {
        /// <summary>
        /// Gets the specified service.
        /// </summary>
        /// <typeparam name="T">The type of the service.</typeparam>
        /// <param name="provider">The <see cref="IServiceProvider"/> to resolve the service from.</param>
        /// <returns>The requested service or <c>null</c> if none found.</returns>
        [CanBeNull]
        public static T GetService<T>([CanBeNull] this IServiceProvider provider) where T : class
        {
            // A null provider, a missing service, or a service of another type all yield null.
            return provider != null
                ? provider.GetService(typeof(T)) as T
                : null;
        }

        /// <summary>
        /// Gets the <see cref="IXamlTypeResolver"/> service from the given <see cref="IServiceProvider"/>.
        /// </summary>
        /// <param name="provider">The <see cref="IServiceProvider"/>.</param>
        /// <returns>The <see cref="IXamlTypeResolver"/> service or <c>null</c> if none found.</returns>
        [CanBeNull]
        public static IXamlTypeResolver GetXamlTypeResolver([CanBeNull] this IServiceProvider provider)
        {
            return provider.GetService<IXamlTypeResolver>();
        }

        /// <summary>
        /// Gets the <see cref="IRootObjectProvider"/> service from the given <see cref="IServiceProvider"/>.
        /// </summary>
        /// <param name="provider">The <see cref="IServiceProvider"/>.</param>
        /// <returns>The <see cref="IRootObjectProvider"/> service or <c>null</c> if none found.</returns>
        [CanBeNull]
        public static IRootObjectProvider GetRootObjectProvider([CanBeNull] this IServiceProvider provider)
        {
            return provider.GetService<IRootObjectProvider>();
        }

        /// <summary>
        /// Gets the root object that's an instance of <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="provider">The <see cref="IServiceProvider"/>.</param>
        /// <returns>The root object or <c>null</c> if none found.</returns>
        [CanBeNull]
        public static DependencyObject GetRootObject([CanBeNull] this IServiceProvider provider)
        {
            // Null when there is no root object provider, or when the root object is not a
            // DependencyObject.
            return provider.GetRootObjectProvider()
                .Return(t => t.RootObject as DependencyObject);
        }

        /// <summary>
        /// Gets the <see cref="IProvideValueTarget"/> service from the given <see cref="IServiceProvider"/>.
        /// </summary>
        /// <param name="provider">The <see cref="IServiceProvider"/>.</param>
        /// <returns>The <see cref="IProvideValueTarget"/> service or <c>null</c> if none found.</returns>
        [CanBeNull]
        public static IProvideValueTarget GetProvideValueTarget([CanBeNull] this IServiceProvider provider)
        {
            return provider.GetService<IProvideValueTarget>();
        }

        /// <summary>
        /// Gets the hosting element that the value is associated with.
        /// </summary>
        /// <param name="provider">The <see cref="IServiceProvider"/>.</param>
        /// <returns>The hosting element or <c>null</c> if none found.</returns>
        [CanBeNull]
        public static DependencyObject GetHostingElement([CanBeNull] this IServiceProvider provider)
        {
            // Null when the target object is not a DependencyObject.
            return provider.GetProvideValueTarget()
                .Return(t => t.TargetObject as DependencyObject);
        }

        /// <summary>
        /// Gets the hosting property that the value is associated with.
        /// If the property is an <see cref="DependencyProperty"/> (attached or static) it will return that, otherwise 
        /// a <see cref="PropertyInfo"/> instance.
        /// </summary>
        /// <param name="provider">The <see cref="IServiceProvider"/>.</param>
        /// <returns>The hosting property or <c>null</c> if none found.</returns>
        [CanBeNull]
        public static object GetHostingProperty([CanBeNull] this IServiceProvider provider)
        {
            // The value is returned as given, either a DependencyProperty, a PropertyInfo, or
            // null.
            return provider.GetProvideValueTarget()
                .Return(t => t.TargetProperty);
        }

        /// <summary>
        /// Gets the hosting property that the value is associated with as a <see cref="PropertyInfo"/>.
        /// If the property is an <see cref="DependencyProperty"/> (attached or static) it will resolve the .NET property from it.
        /// </summary>
        /// <param name="provider">The <see cref="IServiceProvider"/>.</param>
        /// <returns>The hosting property or <c>null</c> if none found.</returns>
        [CanBeNull]
        public static PropertyInfo GetHostingSimpleProperty([CanBeNull] this IServiceProvider provider)
        {
            // Stays null unless one of the type branches below assigns it.
            PropertyInfo result = null;

            // A DependencyProperty is mapped back to a public instance CLR property with the same
            // name on its owner type. Attached properties have no such wrapper, so they give null.
            provider.GetProvideValueTarget().Do(t => t.TargetProperty
                                                    .IfIsOfType<PropertyInfo>(propInfo => result = propInfo)
                                                    .IfIsOfType<DependencyProperty>(depProp => result = depProp.OwnerType.GetProperty(depProp.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy)));

            return result;
        }

        /// <summary>
        /// Gets the hosting as a <see cref="DependencyProperty"/>. If the property is an <see cref="PropertyInfo"/> instance
        /// it will resolve the attached or static property field. In the case that no such <see cref="DependencyProperty"/> field 
        /// was present <c>null</c> is returned.
        /// </summary>
        /// <param name="provider">The <see cref="IServiceProvider"/>.</param>
        /// <returns>The <see cref="DependencyProperty"/> or <c>null</c> if none found.</returns>
        [CanBeNull]
        public static DependencyProperty GetHostingDependencyProperty([CanBeNull] this IServiceProvider provider)
        {
            IProvideValueTarget pvt = provider.GetProvideValueTarget();
            // Stays null when the target property is neither a PropertyInfo nor a
            // DependencyProperty, or when no matching field is found.
            DependencyProperty result = null;

            pvt.Do(t => t.TargetProperty
                        .IfIsOfType<PropertyInfo>(propInfo =>
                        {
                            // This follows the naming convention for backing fields: "Width" looks
                            // for a public static field called "WidthProperty".
                            var field = propInfo.DeclaringType.GetField(propInfo.Name + "Property", BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.Static);

                            if (field != null)
                            {
                                // For a static field the instance argument is ignored, so the
                                // target object does not affect the value read here.
                                var propValue = field.GetValue(pvt.TargetObject);

                                result = propValue as DependencyProperty;
                                // Read-only properties expose a DependencyPropertyKey in this
                                // field, and the key's DependencyProperty is used instead.
                                if (!(propValue is DependencyProperty))
                                {
                                    result = (propValue as DependencyPropertyKey)
                                        .Return(x => x.DependencyProperty);
                                }
                            }
                        })
                        .IfIsOfType<DependencyProperty>(depProp =>
                        {
                            result = depProp;
                        }));

            return result;
        }
    }
}
