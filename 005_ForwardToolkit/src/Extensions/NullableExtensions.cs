using System;

namespace Forward.Toolkit.Extensions
{
    /// <summary>提供对 Nullable`1 类型的扩展操作。</summary>
    public static class NullableExtensions
    {
        /// <summary>获取当前 Nullable`1 的 System.Nullable`1.Value。</summary>
        /// <param name="nullable">当前的可空值。</param>
        /// <param name="defaultValueFactory">默认值工厂。</param>
        /// <typeparam name="T">可空值中的值的类型。</typeparam>
        /// <returns>当前 Nullable`1 的 System.Nullable`1.Value 属性的值，或 defaultValueFactory 的返回值。</returns>
        public static T GetValueOrDefault<T>(this T? nullable, Func<T> defaultValueFactory) where T : struct
        {
            // The factory runs only when there is no value, so a costly default is never built for
            // a nullable that has one.
            return nullable.HasValue ? nullable.Value : defaultValueFactory();
        }
    }
}
