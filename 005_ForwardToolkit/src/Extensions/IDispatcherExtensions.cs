using System;
namespace Forward.Toolkit.Extensions
{
    /// <summary>提供对 IDispatcher 接口的扩展。</summary>
    public static class IDispatcherExtensions
    {
        /// <summary>在创建此 IDispatcher 的线程上安全地调用指定的 Action；当 IDispatcher 为 null 时直接调用该 Action。</summary>
        /// <param name="dispatcher">要对其执行调用操作的 IDispatcher。</param>
        /// <param name="action">要安全地调用的 Action。</param>
        public static void InvokeOnCorrectThreadSafe(this IDispatcher dispatcher, Action action)
        {
            // A null dispatcher counts as having access, so the action runs at once on the calling
            // thread.
            var hasAccess = dispatcher.Return(x => x.CheckAccess(), true);
            if (hasAccess)
            {
                action();
            }
            else
            {
                // Invoke blocks until the action finishes on the dispatcher thread.
                dispatcher.Invoke(action);
            }
        }

        /// <summary>在创建此 IDispatcher 的线程上调用指定的 Action。</summary>
        /// <param name="dispatcher">要对其执行调用操作的 IDispatcher。</param>
        /// <param name="action">要调用的 Action。</param>
        public static void InvokeOnCorrectThread(this IDispatcher dispatcher, Action action)
        {
            // Unlike the Safe variant, this calls CheckAccess directly, so the dispatcher must not
            // be null.
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        /// <summary>在创建此 IDispatcher 的线程上安全地异步调用指定的 Action；当 IDispatcher 为 null 时直接调用该 Action。</summary>
        /// <param name="dispatcher">要对其执行异步调用操作的 IDispatcher。</param>
        /// <param name="action">要安全地异步调用的 Action。</param>
        public static void BeginInvokeOnCorrectThreadSafe(this IDispatcher dispatcher, Action action)
        {
            // Even with a null dispatcher or with access, the action runs synchronously here; only
            // the cross-thread case is queued.
            var hasAccess = dispatcher.Return(x => x.CheckAccess(), true);
            if (hasAccess)
            {
                action();
            }
            else
            {
                // BeginInvoke returns without waiting, so the action may run after this method has
                // returned.
                dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>在创建此 IDispatcher 的线程上异步调用指定的 Action。</summary>
        /// <param name="dispatcher">要对其执行异步调用操作的 IDispatcher。</param>
        /// <param name="action">要异步调用的 Action。</param>
        public static void BeginInvokeOnCorrectThread(this IDispatcher dispatcher, Action action)
        {
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }
    }
}
