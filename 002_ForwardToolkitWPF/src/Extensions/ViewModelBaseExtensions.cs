namespace Forward.Toolkit.WPF.Extensions
{
    using System.Windows;
    using System.Windows.Threading;

    using Forward.Toolkit.Extensions;
    using Forward.Toolkit.MVVM;

    using JetBrains.Annotations;

    /// <summary>
    /// The shared DependencyObject belongs to the dispatcher of whichever thread first initializes
    /// this class.
    /// </summary>
    public static class ViewModelBaseExtensions
    {
        // Used by the IsInDesignMode extension method
        private static readonly DependencyObject _dummy = new DependencyObject();

        /// <summary>
        /// Returns <c>True</c> if the current object is on a <see cref="Dispatcher"/>.CurrentDispatcher 
        /// that is not the main UI thread. So this will return <c>False</c> on the main UI thread, <c>True</c> in Blend and any other thread/Dispatcher.
        /// In short: if you want to hit a breakpoint in your VM only in your main app use !viewModel.IsDesignMode(), if you don't care about the 
        /// context use IsInDesignMode().
        /// </summary>
        /// <returns><c>True</c> if there is no main dispatcher running.</returns>
        public static bool IsInDesignMode([NotNull] this ViewModelBase viewModel)
        {
            // The call is marshalled to that dispatcher's thread and reads the design-mode flag
            // there. A fresh object carries no local value, so the result is the host's default.
            return _dummy.InvokeInUIThread(() => _dummy.IsInDesignMode(), DispatcherPriority.Invalid);
        }
    }
}
