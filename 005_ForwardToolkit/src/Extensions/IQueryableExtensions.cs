using System.Collections.Generic;
using System.Linq;

using Forward.Toolkit.Collections;

namespace Forward.Toolkit.Extensions
{
    /// <summary>提供对 IQueryable 类型的扩展方法。</summary>
    public static class IQueryableExtensions
    {
        /// <summary>使用指定的类来包装其筛选、排序方法。</summary>
        /// <param name="queryable">要包装其筛选、排序方法的 IQueryable 类型的对象。</param>
        /// <typeparam name="T">集合中的元素的类型。</typeparam>
        /// <returns>一个扩展自 IEnumerable 类型的对象，该对象包装了指定的 IQueryable 类型的对象。</returns>
        public static IEnumerable<T> Wrap<T>(this IQueryable<T> queryable)
        {
            // The wrapper is returned as IEnumerable, so callers see this type and not IQueryable.
            return new QueryableWrapper<T>(queryable);
        }
    }
}
