namespace Forward.Toolkit.WPF.Extensions
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Each call reads the design-mode flag from the element passed in, so the answer reflects
    /// whatever value that element holds or inherits.
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Gets a value indicating whether the control is in design mode (running in Blend
        /// or Visual Studio).
        /// </summary>
        public static bool IsInDesignMode(this DependencyObject element)
        {
            return DesignerProperties.GetIsInDesignMode(element);
        }

        /// <summary>The element's ancestors of type T, nearest first.</summary>
        public static IEnumerable<T> Ancestors<T>(this DependencyObject element) where T : DependencyObject
        {
            return element == null ? Enumerable.Empty<T>() : GetParent(element).AncestorsAndSelf<T>();
        }

        /// <summary>The element itself, when it is a T, and then its ancestors of type T.</summary>
        public static IEnumerable<T> AncestorsAndSelf<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var current = element; current != null; current = GetParent(current))
            {
                if (current is T found)
                    yield return found;
            }
        }

        /// <summary>The element's descendants of type T in the visual tree, nearest first.</summary>
        public static IEnumerable<T> Descendants<T>(this DependencyObject element) where T : DependencyObject
        {
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(element);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                if (!(current is Visual || current is System.Windows.Media.Media3D.Visual3D))
                    continue;
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
                {
                    var child = VisualTreeHelper.GetChild(current, i);
                    if (child is T found)
                        yield return found;
                    queue.Enqueue(child);
                }
            }
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            return element is Visual || element is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element)
                : LogicalTreeHelper.GetParent(element);
        }
    }
}
