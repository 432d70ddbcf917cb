namespace Forward.Toolkit.WPF.Extensions
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows;

    using Forward.Toolkit.Extensions;

    using JetBrains.Annotations;

    public static class FrameworkElementExtensions
    {
        #region Get Templated Child
        private static readonly Func<FrameworkElement, string, DependencyObject> _getTemplatedChild;

        /// <summary>
        /// FrameworkElement.GetTemplateChild is protected, so it is found once by reflection here
        /// and reused on every call.
        /// </summary>
        static FrameworkElementExtensions()
        {
            // Unfortunatly this method is protected so we have to hack our way in there to invoke it:
            MethodInfo getTemplateChildMethod = typeof(FrameworkElement)
                .GetMethod("GetTemplateChild", BindingFlags.Instance | BindingFlags.NonPublic);

            // Exceptions raised inside the invoked method arrive wrapped in
            // TargetInvocationException.
            _getTemplatedChild = (elem, childName) => (DependencyObject)getTemplateChildMethod.Invoke(elem, new object[] { childName });
        }

        /// <summary>
        /// Gets the specified template child in this <see cref="FrameworkElement"/>.
        /// </summary>
        /// <typeparam name="T">The type of the specified template child.</typeparam>
        /// <param name="element">The <see cref="FrameworkElement"/>.</param>
        /// <param name="name">The name of the template child to get.</param>
        /// <returns>The specified element or <c>null</c> if none found.</returns>
        public static T GetTemplateChild<T>([CanBeNull] this FrameworkElement element, string name) where T : DependencyObject
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // Returns null when no part has this name in the applied template, or when the part is
            // not a T.
            return _getTemplatedChild(element, name) as T;
        }
        #endregion

        #region GetWindow
        /// <summary>
        /// Gets the <see cref="Window"/> containing the element.
        /// </summary>
        /// <param name="element">The <see cref="FrameworkElement"/>.</param>
        /// <returns>The <see cref="Window"/> or <c>null</c> if there isno containing window.</returns>
        [CanBeNull]
        public static Window GetWindow([NotNull] this FrameworkElement element)
        {
            // FirstOrDefault returns null when the element has no Window among its ancestors.
            return element
                .Ancestors<Window>()
                .FirstOrDefault();
        }
        #endregion
    }
}
