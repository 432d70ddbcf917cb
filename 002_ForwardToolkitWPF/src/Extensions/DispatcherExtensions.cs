namespace Forward.Toolkit.WPF.Extensions
{
    using System;
    using System.Threading;
    using System.Windows.Threading;

    using Forward.Toolkit.Extensions;

    using JetBrains.Annotations;

    /// <summary>
    /// These overloads take Action rather than Delegate so lambdas can be passed without an
    /// explicit delegate type.
    /// </summary>
    public static class DispatcherExtensions
    {
        #region Invoke
        /// <summary>
        /// Executes the specified <see cref="Action"/> on the thread associated with this 
        /// <see cref="Dispatcher"/>.
        /// </summary>
        /// <param name="dispatcher">The <see cref="Dispatcher"/>.</param>
        /// <param name="action">The <see cref="Action"/> to execute.</param>
        public static void Invoke([NotNull] this Dispatcher dispatcher, [NotNull] Action action)
        {
            // The cast to Delegate selects the dispatcher's own overload, so this call never
            // resolves back to this extension method.
            dispatcher.Invoke((Delegate)action);
        }
        #endregion

        #region BeginInvoke
        /// <summary>
        /// Asynchronously executes the specified <see cref="Action"/> on the thread associated 
        /// with this <see cref="Dispatcher"/> at the specified <see cref="DispatcherPriority"/>.
        /// </summary>
        /// <param name="dispatcher">The <see cref="Dispatcher"/>.</param>
        /// <param name="action">The <see cref="Action"/> to execute.</param>
        /// <param name="priority">The <see cref="DispatcherPriority"/> to execute the action at.</param>
        public static void BeginInvoke([NotNull] this Dispatcher dispatcher, [NotNull] Action action, DispatcherPriority priority)
        {
            dispatcher.BeginInvoke((Delegate)action, priority);
        }

        /// <summary>
        /// Asynchronously executes the specified <see cref="Action"/> on the thread associated 
        /// with this <see cref="Dispatcher"/>.
        /// </summary>
        /// <param name="dispatcher">The <see cref="Dispatcher"/>.</param>
        /// <param name="action">The <see cref="Action"/> to execute.</param>
        public static void BeginInvoke([NotNull] this Dispatcher dispatcher, [NotNull] Action action)
        {
            dispatcher.BeginInvoke((Delegate)action);
        }
        #endregion

        #region Wrap
        /// <summary>
        /// Wraps the specified <see cref="Dispatcher"/> inside an <see cref="IDispatcher"/> instantce.
        /// </summary>
        /// <param name="dispatcher">The <see cref="Dispatcher"/>.</param>
        /// <returns>The wrapped instance.</returns>
        [NotNull]
        public static IDispatcher Wrap([CanBeNull] this Dispatcher dispatcher)
        {
            return dispatcher.Return(x => new DispatcherWrapper(dispatcher));
        }
        #endregion

        /// <summary>
        /// Every operation first checks IsAlive. Once the dispatcher is shutting down or its thread
        /// has ended, calls are silently dropped instead of being queued or throwing.
        /// </summary>
        private class DispatcherWrapper : IDispatcher
        {
            private readonly Dispatcher _dispatcher;

            public DispatcherWrapper([NotNull] Dispatcher dispatcher)
            {
                _dispatcher = dispatcher;
            }

            public bool IsAlive
            {
                // The thread is looked up through Return, with false as the fallback value.
                get { return !_dispatcher.HasShutdownStarted && !_dispatcher.HasShutdownFinished && _dispatcher.Thread.Return(x => x.IsAlive, false); }
            }

            public bool CheckAccess()
            {
                // Returns false once the dispatcher is no longer alive, even when called on its
                // own thread.
                return IsAlive && _dispatcher.CheckAccess();
            }

            public void Invoke([NotNull] Action action)
            {
                if (IsAlive)
                {
                    _dispatcher.Invoke((Delegate)action);
                }
            }

            public void BeginInvoke([NotNull] Action action)
            {
                if (IsAlive)
                {
                    _dispatcher.BeginInvoke((Delegate)action);
                }
            }

            public T Invoke<T>([NotNull] Func<T> action)
            {
                if (IsAlive)
                {
                    return (T)_dispatcher.Invoke((Delegate)action);
                }

                // A dead dispatcher yields default(T), so Invoke<int> returns 0. Callers cannot
                // tell that result apart from a real 0.
                return default(T);
            }

            public T Invoke<TArg, T>([NotNull] Func<TArg, T> action, TArg arg)
            {
                if (IsAlive)
                {
                    return (T)_dispatcher.Invoke((Delegate)action, arg);
                }

                return default(T);
            }

            public void BeginInvokeAfter([NotNull] Action action, TimeSpan timeout)
            {
                // Negative timeouts and null actions are ignored without any error.
                if (timeout >= TimeSpan.Zero && action != null)
                {
                    Timer timer = null;
                    // The timer starts disabled so that the timer variable is assigned before the
                    // callback can run and dispose it.
                    timer = new Timer(x =>
                    {
                        this.BeginInvoke(action);
                        timer.Dispose();
                    }, null, Timeout.Infinite, Timeout.Infinite);
                    // A period of zero makes the timer fire once. The action is then queued
                    // through this wrapper, so it is still skipped if the dispatcher has died in
                    // the meantime.
                    timer.Change(timeout, TimeSpan.Zero);
                }
            }
        }
    }
}
