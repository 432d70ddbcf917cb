namespace Forward.Toolkit.WPF.Extensions
{
    using System.ComponentModel;
    using System.Windows;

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
    }
}
