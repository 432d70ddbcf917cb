namespace Forward.Toolkit.WPF.Extensions
{
    using System;
    using System.Diagnostics;
    using System.Windows.Threading;

    using JetBrains.Annotations;

    /// <summary>
    /// The debugger steps over these helpers, so stepping lands in the callback instead.
    /// </summary>
    [DebuggerStepThrough]
    public static class DispatcherObjectExtensions
    {
        /// <summary>
        /// Blocks the current thread to execute the specified callback  on the <see cref="Dispatcher"/>.
        /// </summary>
        /// <param name="disp">The <see cref="DispatcherObject"/> instance.</param>
        /// <param name="action">The <see cref="Action"/> callback to execute.</param>
        /// <param name="priority">The priority of the callback.</param>
        public static void InvokeInUIThread([NotNull] this DispatcherObject disp, [NotNull] Action action, DispatcherPriority priority = DispatcherPriority.Invalid)
        {
            // On the owning thread the callback runs inline, with no queueing or priority applied.
            if (disp.CheckAccess())
            {
                action();
            }
            else
            {
                // Invalid means that no priority was given. It is never passed on to the
                // dispatcher.
                if (priority == DispatcherPriority.Invalid)
                {
                    disp.Dispatcher.Invoke(action);
                }
                else
                {
                    disp.Dispatcher.Invoke(priority, action);
                }
            }
        }

        /// <summary>
        /// Blocks the current thread to execute the specified callback  on the <see cref="Dispatcher"/>.
        /// </summary>
        /// <typeparam name="T">The type of the value to be returned from the method.</typeparam>
        /// <param name="disp">The <see cref="DispatcherObject"/> instance.</param>
        /// <param name="action">The <see cref="Func{T}"/> callback to execute.</param>
        /// <param name="priority">The priority of the callback.</param>
        /// <returns>The value returned by the specified <paramref name="action"/> delegate.</returns>
        public static T InvokeInUIThread<T>([NotNull] this DispatcherObject disp, [NotNull] Func<T> action, DispatcherPriority priority = DispatcherPriority.Invalid)
        {
            // The same-thread shortcut returns the callback's value directly. Otherwise the
            // dispatcher's object result is cast back to T.
            if (disp.CheckAccess())
            {
                return action();
            }

            if (priority == DispatcherPriority.Invalid)
            {
                return (T)disp.Dispatcher.Invoke(action);
            }

            return (T)disp.Dispatcher.Invoke(priority, action);
        }

        /// <summary>
        /// Executes (non-blocking) the specified callback  on the <see cref="Dispatcher"/>.
        /// </summary>
        /// <param name="disp">The <see cref="DispatcherObject"/> instance.</param>
        /// <param name="action">The <see cref="Action"/> callback to execute.</param>
        /// <param name="priority">The priority of the callback.</param>
        public static void BeginInvokeInUIThread([NotNull] this DispatcherObject disp, [NotNull] Action action, DispatcherPriority priority = DispatcherPriority.Invalid)
        {
            // On the owning thread this runs synchronously, so its effects are visible before the
            // method returns. From any other thread it only queues the callback.
            if (disp.CheckAccess())
            {
                action();
            }
            else
            {
                if (priority == DispatcherPriority.Invalid)
                {
                    disp.Dispatcher.BeginInvoke(action);
                }
                else
                {
                    disp.Dispatcher.BeginInvoke(priority, action);
                }
            }
        }
    }
}
