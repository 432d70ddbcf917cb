using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections.ObjectModel;
using Forward.Toolkit.Collections;

namespace Forward.Toolkit.Extensions
{
    /// <summary>提供对字典进行扩展操作的方法。</summary>
    [DebuggerStepThrough]
    public static class DictionaryExtensions
    {
        /// <summary>克隆一个新的字典。</summary>
        /// <param name="dict">要克隆的字典。</param>
        /// <typeparam name="TKey">字典中的键的类型。</typeparam>
        /// <typeparam name="TValue">字典中的值的类型。</typeparam>
        /// <returns>一个新的字典实例。</returns>
        public static Dictionary<TKey, TValue> Clone<TKey, TValue>(this Dictionary<TKey, TValue> dict)
        {
            // Builds a new dictionary with the source's key comparer; values are shared, not
            // deep-copied. Duplicate keys cannot arise because the source keys are already unique.
            return dict.ToDictionary(t => t.Key, t => t.Value, dict.Comparer);
        }

        /// <summary>根据指定的键获取其相应的值，如果键不存在，则返回提供的默认值。</summary>
        /// <param name="dict">要操作的字典。</param>
        /// <param name="key">要查找的值的键。</param>
        /// <param name="defaultValue">当指定的键不存在时的返回值。</param>
        /// <typeparam name="TKey">字典中的键的类型。</typeparam>
        /// <typeparam name="TValue">字典中的值的类型。</typeparam>
        /// <returns>当找到指定的键时，返回其相应的值；否则返回提供的默认值。</returns>
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue defaultValue = default(TValue))
        {
            // When dict is null, Return yields defaultValue, so a null dictionary behaves like one
            // with no matching key.
            return dict.Return(t =>
                               {
                                   TValue value;
                                   if (t.TryGetValue(key, out value))
                                   {
                                       return value;
                                   }

                                   return defaultValue;
                               }, defaultValue);
        }

        /// <summary>根据指定的键获取现有的值，或添加一个通过指定的值工厂构造的值。</summary>
        /// <param name="dict">要操作的字典。</param>
        /// <param name="key">要查找或添加的键。</param>
        /// <param name="valueFactory">当指定的键不存在时，用于构造新的值的值工厂。</param>
        /// <typeparam name="TKey">字典中的键的类型。</typeparam>
        /// <typeparam name="TValue">字典中的值的类型。</typeparam>
        /// <returns>当找到指定的键时，返回其相应的值；否则返回通过指定的值工厂构造的新的值。</returns>
        public static TValue GetExistingOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, System.Func<TValue> valueFactory)
        {
            var value = default(TValue);
            var found = dict.Return(t => t.TryGetValue(key, out value), false);

            // Only a missing key runs the factory; a stored value equal to default(TValue), such
            // as null or 0, is returned as it is.
            if (!found)
            {
                var newValue = valueFactory();
                dict[key] = newValue;
                return newValue;
            }

            return value;
        }

        /// <summary>根据指定的键获取现有的值，或添加一个指定的新的值。</summary>
        /// <param name="dict">要操作的字典。</param>
        /// <param name="key">要查找或添加的键。</param>
        /// <param name="value">当指定的键不存在时，要使用的新值。</param>
        /// <typeparam name="TKey">字典中的键的类型。</typeparam>
        /// <typeparam name="TValue">字典中的值的类型。</typeparam>
        /// <returns>当找到指定的键时，返回其相应的值；否则返回提供的新值。</returns>
        public static TValue GetExistingOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            // The given value is captured in the closure, so it is used only when the key is
            // missing.
            return dict.GetExistingOrAdd(key, () => value);
        }

        /// <summary>返回一个只读的 ReadOnlyDictionary`2 实例。</summary>
        /// <param name="dict">要使其成为只读的字典。</param>
        /// <typeparam name="TKey">字典中的键的类型。</typeparam>
        /// <typeparam name="TValue">字典中的值的类型。</typeparam>
        /// <returns>一个只读的 ReadOnlyDictionary`2 实例。</returns>
        public static ReadOnlyDictionary<TKey, TValue> AsReadonly<TKey, TValue>(this Dictionary<TKey, TValue> dict)
        {
            return new ReadOnlyDictionary<TKey, TValue>(dict);
        }
    }
}
