using System;
using System.Diagnostics;

namespace Forward.Toolkit.Extensions
{
    /// <summary>
    /// Null-object helpers: each call on a null source does nothing and yields the fallback.
    /// </summary>
    public static class NullObject
    {
        /// <summary>Runs the action on a non-null source; returns the source, so calls chain.</summary>
        public static T Do<T>(this T source, Action<T> action) where T : class
        {
            if (source != null)
                action(source);
            return source;
        }

        public static TResult Return<T, TResult>(this T source, Func<T, TResult> func, TResult fallback = default(TResult)) where T : class
        {
            return source != null ? func(source) : fallback;
        }

        /// <summary>The source when it meets the condition, otherwise null.</summary>
        public static T If<T>(this T source, Func<T, bool> predicate) where T : class
        {
            return source != null && predicate(source) ? source : null;
        }

        /// <summary>Runs the action when the source is a T; returns the source, so calls chain.</summary>
        public static object IfIsOfType<T>(this object source, Action<T> action)
        {
            if (source is T typed)
                action(typed);
            return source;
        }

        /// <summary>The source as a T, or the default value when it is not one.</summary>
        public static T TryCast<T>(this object source, T defaultValue = null) where T : class
        {
            return source as T ?? defaultValue;
        }

        /// <summary>The path of the process's main module file.</summary>
        public static string GetMainModulePath(this Process process)
        {
            return process.MainModule.FileName;
        }
    }
}
