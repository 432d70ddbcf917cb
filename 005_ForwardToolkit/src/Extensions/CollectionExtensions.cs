using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Forward.Toolkit.Collections;

namespace Forward.Toolkit.Extensions
{
    /// <summary>提供对集合进行扩展操作的方法。</summary>
    public static class CollectionExtensions
    {
        /// <summary>返回一个新的只读集合，其包装了当前的集合。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        /// <returns>一个新的只读集合，其包装了当前的集合。</returns>
        public static Forward.Toolkit.Collections.ReadOnlyCollection<T> AsReadonly<T>(this ICollection<T> collection)
        {
            return new Forward.Toolkit.Collections.ReadOnlyCollection<T>(collection);
        }

        /// <summary>将指定的集合的元素添加到 System.Collections.Generic.ICollection`1 的结尾。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="itemsToAdd">要添加到 System.Collections.Generic.ICollection`1 末尾的项的集合。集合本身不能为 null，但它可以包含为 null 的元素（在类型 T 为引用类型时）。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        /// <exception cref="System.NotSupportedException"><paramref name="collection"/> 不是有效的集合类型。</exception>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> itemsToAdd)
        {
            itemsToAdd.ForEach(x => collection.Add(x));
        }

        /// <summary>将指定的集合的元素添加到 System.Collections.IList 的结尾。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="itemsToAdd">要添加到 System.Collections.IList 末尾的项的集合。集合本身不能为 null，但它可以包含为 null 的元素（在类型 T 为引用类型时）。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        /// <exception cref="System.NotSupportedException"><paramref name="collection"/> 不是有效的集合类型。</exception>
        public static void AddRange<T>(this IList collection, IEnumerable<T> itemsToAdd)
        {
            itemsToAdd.ForEach(x => collection.Add(x));
        }

        /// <summary>将指定的集合的元素添加到 System.Collections.Generic.IList`1 的结尾。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="itemsToAdd">要添加到 System.Collections.IList 末尾的项的集合。集合本身不能为 null，但它可以包含为 null 的元素（在类型 T 为引用类型时）。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        /// <exception cref="System.NotSupportedException"><paramref name="collection"/> 不是有效的集合类型。</exception>
        public static void AddRange<T>(this IList<T> collection, IEnumerable<T> itemsToAdd)
        {
            itemsToAdd.ForEach(collection.Add);
        }

        /// <summary>将指定的集合的元素添加到 System.Collections.ObjectModel.ObservableCollection`1 的结尾。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="itemsToAdd">要添加到 System.Collections.IList 末尾的项的集合。集合本身不能为 null，但它可以包含为 null 的元素（在类型 T 为引用类型时）。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        /// <exception cref="System.NotSupportedException"><paramref name="collection"/> 不是有效的集合类型。</exception>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> itemsToAdd)
        {
            itemsToAdd.ForEach(collection.Add);
        }

        /// <summary>将指定的集合的元素添加到 System.Collections.IList 的结尾。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="itemsToAdd">要添加到 System.Collections.IList 末尾的项的集合。集合本身不能为 null，但它可以包含为 null 的元素（在类型 T 为引用类型时）。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        /// <exception cref="System.NotSupportedException"><paramref name="collection"/> 不是有效的集合类型。</exception>
        public static void AddRange<T>(this ICollection collection, IEnumerable<T> itemsToAdd)
        {
            // Each cast is taken up front so the checks below can test them in order; a generic
            // collection wins over a non-generic list when both apply.
            var genericCollection = collection as ICollection<T>;
            var genericList       = collection as IList<T>;
            var list              = collection as IList;

            if (genericCollection != null)
            {
                // Adds one by one in the order itemsToAdd yields them; an item rejected midway
                // leaves the earlier ones already added.
                itemsToAdd.ForEach(x => genericCollection.Add(x));
            }
            else if (genericList != null)
            {
                genericList.AddRange(itemsToAdd);
            }
            else if (list != null)
            {
                list.AddRange(itemsToAdd);
            }
            else
            {
                // Reached only when the collection implements none of the three interfaces, such
                // as a bare ICollection that has no Add.
                throw new System.NotSupportedException();
            }
        }

        /// <summary>从 System.Collections.Generic.ICollection`1 移除匹配的集合中的源元素的所有项。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="itemsToRemove">指定要移除的项的集合。集合本身不能为 null，但它可以包含为 null 的元素（在类型 T 为引用类型时）。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        public static void RemoveAll<T>(this ICollection<T> collection, IEnumerable<T> itemsToRemove)
        {
            itemsToRemove.ForEach(x => collection.Remove(x));
        }

        /// <summary>从 System.Collections.Generic.ICollection`1 移除匹配的集合中的源元素的所有项。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="itemsToRemove">指定要移除的项的集合。集合本身不能为 null，但它可以包含为 null 的元素（在类型 T 为引用类型时）。</param>
        /// <param name="comparer">在对值进行比较时要使用的比较器。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        public static void RemoveAll<T>(this ICollection<T> collection, IEnumerable<T> itemsToRemove, IComparer<T> comparer)
        {
            RemoveAll(collection, itemsToRemove, comparer.Compare);
        }

        /// <summary>从 System.Collections.Generic.ICollection`1 移除匹配的集合中的源元素的所有项。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="itemsToRemove">指定要移除的项的集合。集合本身不能为 null，但它可以包含为 null 的元素（在类型 T 为引用类型时）。</param>
        /// <param name="comparer">在对值进行比较时使用的 System.Comparison`1。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        public static void RemoveAll<T>(this ICollection<T> collection, IEnumerable<T> itemsToRemove, System.Comparison<T> comparer)
        {
            // ToList materializes the matches before anything is removed, so the collection is not
            // changed while Where is still walking it. Each element is tested against every item,
            // so the cost grows as collection size times itemsToRemove size.
            var matchedItems = collection.Where(x => itemsToRemove.Any(y => comparer(x, y) == 0)).ToList();
            // Removal goes through Remove on the matched elements themselves, so the items found
            // by the comparison are the ones taken out, not the entries of itemsToRemove.
            collection.RemoveAll(matchedItems);
        }
        
        /// <summary>从 System.Collections.IList 移除匹配的集合中的源元素的所有项。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="itemsToRemove">指定要移除的项的集合。集合本身不能为 null，但它可以包含为 null 的元素（在类型 T 为引用类型时）。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        public static void RemoveAll<T>(this ICollection collection, IEnumerable<T> itemsToRemove)
        {
            var genericCollection = collection as ICollection<T>;
            var genericList       = collection as IList<T>;
            var list              = collection as IList;

            // Copies itemsToRemove once so a lazy sequence is not enumerated again, and so a
            // sequence built over this same collection is fixed before removal starts.
            var copy = itemsToRemove as IList<T> ?? itemsToRemove.ToList();

            if (genericCollection != null)
            {
                genericCollection.RemoveAll(copy);
            }
            else if (genericList != null)
            {
                genericList.RemoveAll(copy);
            }
            else if (list != null)
            {
                list.RemoveAll(copy);
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>从 System.Collections.Generic.IList`1 移除匹配的集合中的源元素的所有项。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="itemsToRemove">指定要移除的项的集合。集合本身不能为 null，但它可以包含为 null 的元素（在类型 T 为引用类型时）。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        /// <exception cref="System.NotSupportedException"><paramref name="collection"/> 不是有效的集合类型。</exception>
        public static void RemoveAll<T>(this IList<T> collection, IEnumerable<T> itemsToRemove)
        {
            // Remove takes out only the first equal element per entry, so {1,1,2} with
            // itemsToRemove {1} leaves {1,2}; an entry with no match is ignored.
            itemsToRemove.ForEach(x => collection.Remove(x));
        }

        /// <summary>从 System.Collections.IList 移除匹配的集合中的源元素的所有项。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="itemsToRemove">指定要移除的项的集合。集合本身不能为 null，但它可以包含为 null 的元素（在类型 T 为引用类型时）。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        /// <exception cref="System.NotSupportedException"><paramref name="collection"/> 不是有效的集合类型。</exception>
        public static void RemoveAll<T>(this IList collection, IEnumerable<T> itemsToRemove)
        {
            itemsToRemove.ForEach(x => collection.Remove(x));
        }

        /// <summary>从 System.Collections.Generic.ICollection`1 移除满足指定条件的所有项。</summary>
        /// <param name="collection">当前的集合。</param>
        /// <param name="predicate">筛选条件。</param>
        /// <typeparam name="T">集合中的项的类型。</typeparam>
        public static void RemoveAll<T>(this ICollection<T> collection, System.Func<T, bool> predicate)
        {
            // The matches are copied to a list before removal so the collection is not modified
            // while it is being enumerated.
            collection.RemoveAll(collection.Where(predicate).ToList());
        }

        /// <summary>Runs the action on each item in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, System.Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>Runs the action on each item at once and returns the items, so calls chain.</summary>
        public static IEnumerable<T> ForEachFluent<T>(this IEnumerable<T> source, System.Action<T> action)
        {
            var items = source.ToList();
            items.ForEach(action);
            return items;
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }

        /// <summary>Adds the item unless the collection already holds an equal one.</summary>
        public static bool AddIfUnique<T>(this ICollection<T> collection, T item)
        {
            if (collection.Contains(item))
            {
                return false;
            }

            collection.Add(item);
            return true;
        }
    }
}
