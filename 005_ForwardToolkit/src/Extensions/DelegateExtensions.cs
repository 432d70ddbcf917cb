using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Forward.Toolkit.Extensions
{
    /// <summary>Raising delegates that may have no subscriber.</summary>
    public static class DelegateExtensions
    {
        public static void InvokeSafe(this EventHandler handler, object sender)
        {
            handler?.Invoke(sender, EventArgs.Empty);
        }

        public static void InvokeSafe(this EventHandler handler, object sender, EventArgs e)
        {
            handler?.Invoke(sender, e);
        }

        public static void InvokeSafe(this Action action)
        {
            action?.Invoke();
        }

        /// <summary>Raises a one-argument delegate of any type, such as a custom event delegate.</summary>
        public static void InvokeSafe(this Delegate handler, object arg)
        {
            if (handler == null)
                return;
            try
            {
                handler.DynamicInvoke(arg);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public static class StringExtensions
    {
        /// <summary>Replaces every occurrence of each of the given characters.</summary>
        public static string ReplaceAll(this string text, char[] oldChars, char newChar)
        {
            foreach (var oldChar in oldChars)
                text = text.Replace(oldChar, newChar);
            return text;
        }

        /// <summary>The parts between the separators; empty parts are dropped unless asked for.</summary>
        public static System.Collections.Generic.IEnumerable<string> Tokenize(this string text, char separator, bool removeEmptyEntries = true)
        {
            return text.Split(new[] { separator }, removeEmptyEntries ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
        }
    }
}
