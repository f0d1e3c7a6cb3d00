/*
 * Extension methods for general collections. They pick items by the nearest, largest or smallest
 * projected value, select and shuffle at random through one shared Random, filter nulls, intersect
 * and distinct by projection, reorder list items by swapping or moving, rotate, pad and split
 * sequences, and format sequences as text. Most helpers build and return a new list or array.
 * FilterNull on a writable IList, the swap and move helpers, RemoveMultiple and RemoveOfHash
 * change the caller's list in place. Many overloads pass their work to one general version, as in
 * the ToString, Intersect, FilterNull and Combine families.
 */
using LinqTools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

namespace Fenbemex.ExMethod.Collection
{
    public static class CollectionEx
    {
        /// <summary>
        /// Shared by RandomSelect and by Random, which calls RandomSelect. Replacing it through
        /// ChangeRandomSeed affects every later call from any caller.
        /// </summary>
        static System.Random rnd;

        /// <summary>
        /// Sets up rnd with an unseeded Random so selection works before any seed is chosen.
        /// </summary>
        static CollectionEx()
        {
            rnd = new System.Random();
        }

        /// <summary>
        /// Replaces the shared generator. With the same seed, the same inputs and the same order of
        /// calls, RandomSelect and Random repeat the same picks.
        /// </summary>
        public static void ChangeRandomSeed(int seed)
        {
            rnd = new System.Random(seed);
        }

        /// <summary>
        /// Get Smallest Sub Item
        /// </summary>
        public static T GetSmallestSubItem<T>(this IEnumerable<T> source, T compareObj, Func<T, float> selection, T defaultVal, bool containEqals = false)
        {            
            // Returns the element whose projected value lies closest to that of compareObj. It
            // returns defaultVal when the sequence is empty or every element is skipped. Example
            // with an identity projection: compareObj 5 and items 3, 8, 6 give distances 2, 3, 1,
            // so 6 is returned.
            T returnObj = defaultVal;
            var array = source.ToArray();

            // Select float (abs = 0 or smallest) -> object
            float min = float.MaxValue;
            var t = selection(compareObj);

            for (int i = 0; i < array.Length; i++)
            {
                // For reference types, elements equal to compareObj are always skipped. For value
                // types they are skipped only when containEqals is false, so with containEqals
                // true an equal value can win with distance 0. A null compareObj throws here,
                // because Equals is called on it.
                if (compareObj.Equals(array[i]) && (typeof(T).IsValueType == false || containEqals == false)) continue;
                float sub = Mathf.Abs(selection(array[i]) - t);

                // With containEqals the test is <=, so among equal distances the last one wins;
                // otherwise the first is kept. A NaN distance fails both tests and is never
                // chosen.
                bool r = containEqals ?
                    sub <= min : sub < min;

                if (r)
                {
                    min = sub;
                    returnObj = array[i];
                }
            }

            return returnObj;
        }

        /// <summary>
        /// Random Select object with other set.
        /// </summary>
        public static TSource RandomSelect<TSource>(this IEnumerable<TSource> source, TSource[] notSelectArr = null)
        {
            // Works on a copy, so the source is never changed. Excluded items are removed by
            // equality, including every duplicate of them.
            var list = source.ToList();
            if (notSelectArr != null)
            {
                var notSelect = notSelectArr.ToList();
                list.RemoveAll(m => notSelect.Contains(m));
            }

            // Next(0, Count) picks an index from 0 to Count - 1. On an empty list it returns 0,
            // the loop finds nothing, and default(TSource) is returned.
            var ran_Idx = rnd.Next(0, list.Count);
            int index = 0;
            TSource randomObj = default(TSource);

            // Walks to the chosen index; the result is the same as list[ran_Idx].
            foreach (var item in list)
            {
                if (index == ran_Idx)
                {
                    randomObj = item;
                    break;
                }
                index++;
            }
            return randomObj;
        }

        /// <summary>
        /// Sort random of source.
        /// </summary>
        public static IEnumerable<TSource> Random<TSource>(this IEnumerable<TSource> source)
        {
            // Draws a random remaining item, appends it, and removes one equal occurrence, until
            // none remain. Each duplicate therefore appears once per original copy. Each draw
            // copies the remaining list, so the cost grows with the square of the count. The
            // source itself is not modified.
            var returnSource = new List<TSource>(source);
            var renturn = new List<TSource>();

            while (returnSource.Count > 0)
            {
                var item = returnSource.RandomSelect();
                renturn.Add(item);
                returnSource.Remove(item);
            }

            return renturn;
        }

        /// <summary>
        /// Remove all null or default value into source.
        /// </summary>
        public static IEnumerable<T> FilterNull<T>(this IEnumerable<T> source)
        {
            // Copies into a List, so the in-place IList overload below never touches the caller's
            // sequence.
            return source.ToList().FilterNull();
        }

        public static IList<T> FilterNull<T>(this IList<T> source)
        {
            // Read-only lists are copied first. Any writable list is filtered in place and the
            // same instance is returned, so callers see their own list shrink.
            if (source.IsReadOnly)
                source = new List<T>(source);
            // Walks backwards so RemoveAt does not shift elements that are still to be checked.
            for (int i = source.Count - 1; i >= 0; i--)
            {
                // Removes null entries. For a non-nullable value type T this test is never true.
                if (source[i] == null)
                    source.RemoveAt(i);
                else if (source[i].GetHashCode() == 0)
                {
                    // A reference-type element whose GetHashCode returns 0 is removed as well.
                    // Value types with hash 0, such as the int 0, are kept.
                    if (!source[i].GetType().IsValueType)
                        source.RemoveAt(i);
                }
            }
            return source;
        }

        /// <summary>
        /// Convert source to target and Filer null.
        /// </summary>
        public static IEnumerable<TOutput> ConvertAllAndFilterNull<T, TOutput>
            (this IEnumerable<T> list, Func<T, TOutput> output)
        {
            // Converts every element eagerly through this class's ConvertAll. It then drops nulls
            // and zero-hash reference objects with FilterNull, acting on the freshly converted
            // list.
            return list.ConvertAll(m => output(m)).FilterNull();
        }

        /// <summary>
        /// Initial collection.
        /// </summary>
        public static T[] Init<T>(this T[] arr, int len)
        {
            // Allocates a new array of len default elements. The incoming array is ignored, so
            // only the returned value is useful.
            return arr.Init(len, null);
        }

        /// <summary>
        /// Initial with init function.
        /// </summary>
        public static T[] Init<T>(this T[] arr, int len, Func<T, T> initAct)
        {
            // arr is rebound to a new array, so the caller's variable keeps its old reference
            // unless it assigns the result. Each initAct call receives default(T), and its return
            // value is stored in that slot.
            arr = new T[len];
            for (int i = 0; i < arr.Length; i++)
            {
                if (initAct == null)
                    continue;

                arr[i] = initAct(arr[i]);
            }
            return arr;
        }

        /// <summary>
        /// Get intersection of two Collections.
        /// </summary>
        public static TSource[] Intersect<TSource>
            (this IEnumerable<TSource> source, IEnumerable<TSource> target, Func<TSource, TSource, bool> compare)
        {
            // Keeps each source element, in source order and with duplicates, for which some
            // target element satisfies compare(targetElement, sourceElement); the target element
            // is the first argument. target is enumerated again for every source element.
            var list = new List<TSource>();

            using (var handle = source.GetEnumerator())
            {
                while (handle.MoveNext())
                {
                    if (target.Any(m => compare(m, handle.Current)))
                        list.Add(handle.Current);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Get intersection of two Collections.
        /// </summary>
        public static TSource[] Intersect<TSource, T2>
            (this IEnumerable<TSource> source, IEnumerable<T2> target, Func<T2, TSource> targetSelection)
        {
            // Maps each target element to TSource with targetSelection and keeps source elements
            // unchanged. It compares with Equals called on the mapped target value, so a null
            // mapped value throws.
            return source.Intersect<TSource, T2, TSource>(m => m, new SelectionPair<T2, TSource>()
            {
                Selection = targetSelection,
                Source = target
            }, (l, r) => l.Equals(r));
        }

        /// <summary>
        /// Get intersection of two Collections.
        /// </summary>
        public static T1[] Intersect<T1, T2, TTarget>
            (this IEnumerable<T1> source, Func<T1, TTarget> targetSelection, SelectionPair<T2, TTarget> target, Func<TTarget, TTarget, bool> compare)
        {
            // Projects both sides to TTarget and keeps each source element that matches any
            // projected target element under compare. Both projections are recomputed for every
            // pair, so they run many times.
            var list = new List<T1>();

            using (var handle = source.GetEnumerator())
            {
                while (handle.MoveNext())
                {
                    if (target.Source.Any(m => compare(target.Selection(m), targetSelection(handle.Current))))
                        list.Add(handle.Current);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Convert to HashSet.
        /// </summary>
        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source)
        {
            // Duplicates collapse under the default equality comparer of T.
            return new HashSet<T>(source);
        }

        public static List<TValue> ValuesToList<TKey, TValue>(this Dictionary<TKey, TValue> dict)
        {
            // Values come out in the dictionary's enumeration order.
            var result = new List<TValue>();
            foreach (var item in dict)
            {
                result.Add(item.Value);
            }
            return result;
        }

        /// <summary>
        /// Input convert Action and output to IEnumerable.
        /// </summary>
        public static IEnumerable<TOut> ConvertAll<TIn, TOut>(this IEnumerable<TIn> source, Func<TIn, TOut> convert)
        {
            // Runs convert on every element immediately and returns the filled list, so nothing is
            // deferred.
            List<TOut> output = new List<TOut>();

            var handle = source.GetEnumerator();
            while (handle.MoveNext())
            {
                output.Add(convert(handle.Current));
            }

            return output;
        }

        /// <summary>
        /// Collection's Events.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // Runs action on every element immediately, or skips it when action is null. It
            // returns the same source so calls can be chained; if source is lazy, enumerating the
            // result runs it again.
            var handle = source.GetEnumerator();
            while (handle.MoveNext())
            {
                if (action != null)
                    action(handle.Current);
            }
            return source;
        }

        /// <summary>
        ///for each 默认方法 并传参
        /// </summary>
        public static ArrayList ForEach(this ArrayList source, Action<object> action)
        {
            // The same eager pass as the generic ForEach, for the non-generic ArrayList; items
            // arrive as object.
            var handle = source.GetEnumerator();
            while (handle.MoveNext())
            {
                if (action != null)
                    action(handle.Current);
            }
            return source;
        }

        /// <summary>
        /// Try create the key and initial value(null).
        /// </summary>
        public static IDictionary<TKey, TValue> TryCreateKey<TKey, TValue>
            (this IDictionary<TKey, TValue> dict, TKey key)
        {
            // Adds the key with default(TValue) only when it is missing, leaving an existing value
            // alone. Returns the dictionary so calls can be chained.
            if (dict.ContainsKey(key) == false)
            {
                dict.Add(key, default(TValue));
            }
            return dict;
        }

        /// <summary>
        /// Try create the key and initial value.
        /// </summary>
        public static IDictionary<TKey, TValue> TryCreateKey<TKey, TValue>
            (this IDictionary<TKey, TValue> dict, TKey key, TValue defaultValue)
        {
            // Like the overload above, but a missing key gets defaultValue. An existing entry
            // keeps its value.
            if (dict.ContainsKey(key) == false)
            {
                dict.Add(key, defaultValue);
            }
            return dict;
        }

        /// <summary>
        /// Return the value or default value(null) by TValue.Default.
        /// </summary>
        public static TValue TryGetValue<TKey, TValue>
            (this IDictionary<TKey, TValue> dict, TKey key, TValue defaultValue = default(TValue))
        {
            // Wraps the out-parameter TryGetValue so a lookup fits in an expression. A missing key
            // gives defaultValue, which is default(TValue) when omitted.
            TValue result = default(TValue);

            if (dict.TryGetValue(key, out result) == false)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Remove multiple Element.
        /// </summary>
        public static bool RemoveMultiple<T>
            (this IList<T> list, IEnumerable<T> collection)
        {
            bool result = false;
            // Each Remove takes out only the first equal element, so a value listed once in
            // collection removes one copy. Items that are not present are ignored.
            foreach (var removeItem in collection)
            {
                list.Remove(removeItem);
            }
            return result;
        }

        /// <summary>
        /// Remove target hash item.
        /// </summary>
        public static bool RemoveOfHash<T>
            (this IList<T> list, int hash)
        {
            bool result = false;
            // Walks backwards so removals do not skip elements. Every element with the given hash
            // is removed, and the result is true if at least one was. A null element throws when
            // GetHashCode is called on it.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i].GetHashCode() == hash)
                {
                    list.RemoveAt(i);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Move index to swap index.
        /// </summary>
        public static bool Swap<T>
            (this IList<T> source, T targetItem, int swapInx)
        {
            // Looks up the element at swapInx and swaps by value. If an equal item sits earlier in
            // the list, IndexOf in the other overload finds that earlier one instead.
            return source.Swap(targetItem, source.ElementAt(swapInx));
        }

        /// <summary>
        /// Move targetItem and swapItem.
        /// </summary>
        public static bool Swap<T>
            (this IList<T> source, T targetItem, T swapItem)
        {
            bool result = false;
            // Both positions come from IndexOf, so only the first equal occurrence of each item is
            // used.
            int targetIndex = source.IndexOf(targetItem);
            int swapIndex = source.IndexOf(swapItem);

            // The same position means nothing to do and reports success. This includes both items
            // being missing, where both indexes are -1.
            if (targetIndex == swapIndex) return true;

            if (targetIndex > -1 && swapIndex > -1)
            {
                // Stores targetItem itself rather than source[targetIndex], which is the first
                // element equal to it.
                var temp = targetItem;
                source[targetIndex] = swapItem;
                source[swapIndex] = temp;

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Move swapItem to before.
        /// </summary>
        public static bool SwapToBefore<T>
            (this IList<T> source, T swapItem)
        {
            // Swaps with the previous element and returns false when the item is missing or
            // already first. Example: [a, b, c] with c gives [a, c, b].
            int index = source.IndexOf(swapItem);
            if (index == -1 || index == 0) return false;

            return source.Swap(source[index - 1], swapItem);
        }

        /// <summary>
        /// Move swapItem to after.
        /// </summary>
        public static bool SwapToAfter<T>
            (this IList<T> source, T swapItem)
        {
            // The mirror of SwapToBefore: swaps with the next element and returns false when the
            // item is missing or already last.
            int index = source.IndexOf(swapItem);
            if (index == -1 || index == source.Count - 1) return false;

            return source.Swap(source[index + 1], swapItem);
        }

        /// <summary>
        /// Move swapItem to first.
        /// </summary>
        public static bool SwapToFirst<T>
            (this IList<T> source, T swapItem)
        {
            // Exchanges the item with the first element, while MoveToFirst shifts the others
            // instead. Example: [a, b, c] with c gives [c, b, a]. Returns false on an empty list
            // or when the item is missing.
            bool result = false;
            if (source.Count > 0)
            {
                result = source.Swap(source[0], swapItem);
            }

            return result;
        }

        /// <summary>
        /// Move swapItem to Last.
        /// </summary>
        public static bool SwapToLast<T>
            (this IList<T> source, T swapItem)
        {
            // Exchanges with the last element and leaves the rest in place. Returns false on an
            // empty list or when the item is missing.
            bool result = false;
            if (source.Count > 0)
            {
                result = source.Swap(source[source.Count - 1], swapItem);
            }

            return result;
        }

        /// <summary>
        /// Move swapItem to first.
        /// </summary>
        public static bool MoveToFirst<T>
            (this IList<T> source, T swapItem)
        {
            // Removes the first equal occurrence and inserts the item at index 0, shifting the
            // rest: [a, b, c] with c gives [c, a, b]. If the item was not in a non-empty list, it
            // is still inserted, so the list grows. Only an empty list returns false.
            bool result = false;
            if (source.Count > 0)
            {
                source.Remove(swapItem);
                source.Insert(0, swapItem);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Move swapItem to Last.
        /// </summary>
        public static bool MoveToLast<T>
            (this IList<T> source, T swapItem)
        {
            // Works like MoveToFirst but appends at the end; a missing item is added as well.
            bool result = false;
            if (source.Count > 0)
            {
                source.Remove(swapItem);
                source.Add(swapItem);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Get the index by Predicate.
        /// </summary>
        public static int IndexOf<T>
            (this IEnumerable<T> enumerable, Predicate<T> predicate)
        {
            // Copies into a List to use FindIndex, which returns -1 when nothing matches.
            var list = new List<T>(enumerable);
            return list.FindIndex(predicate);
        }

        /// <summary>
        /// Get the index.
        /// </summary>
        public static int IndexOf<T>
            (this IEnumerable<T> enumerable, T find)
        {
            // Copies into a List and uses default equality; returns -1 when not found.
            var list = new List<T>(enumerable);
            return list.IndexOf(find);
        }

        /// <summary>
        /// Get the biggest value item by Selector.
        /// </summary>
        public static T MaxItem<T>
            (this IEnumerable<T> enumerable, Func<T, float> selector)
        {
            // Keeps the first item with the highest projected value, so ties keep the earlier one.
            // Because it starts from float.MinValue, it yields default(T) for an empty sequence,
            // or for one whose values are all NaN or no greater than float.MinValue.
            T result = default(T);
            float max = float.MinValue;

            foreach (var item in enumerable)
            {
                var f = selector(item);

                if (f > max)
                {
                    max = f;
                    result = item;
                }
            }
            return result;
        }

        /// <summary>
        /// Get the biggest value item by Selector.
        /// </summary>
        public static T MaxItem<T>
            (this IEnumerable<T> enumerable, Func<T, int> selector)
        {
            // Integer version. An item valued int.MinValue can never win, so a sequence of only
            // such items gives default(T).
            T result = default(T);
            int max = int.MinValue;

            foreach (var item in enumerable)
            {
                var f = selector(item);

                if (f > max)
                {
                    max = f;
                    result = item;
                }
            }
            return result;
        }

        /// <summary>
        /// Get the smallest value item by Selector.
        /// </summary>
        public static T MinItem<T>
            (this IEnumerable<T> enumerable, Func<T, float> selector)
        {
            // Keeps the first item with the lowest value. Empty input, or values that are all NaN
            // or not below float.MaxValue, give default(T).
            T result = default(T);
            float min = float.MaxValue;

            foreach (var item in enumerable)
            {
                var f = selector(item);

                if (f < min)
                {
                    min = f;
                    result = item;
                }
            }

            return result;
        }

        /// <summary>
        /// Get the smallest value item by Selector.
        /// </summary>
        public static T MinItem<T>
            (this IEnumerable<T> enumerable, Func<T, int> selector)
        {
            // Integer version; items valued int.MaxValue are never chosen.
            T result = default(T);
            int min = int.MaxValue;

            foreach (var item in enumerable)
            {
                var f = selector(item);

                if (f < min)
                {
                    min = f;
                    result = item;
                }
            }

            return result;
        }

        /// <summary>
        /// Enqueue range array item.
        /// </summary>
        public static Queue<T> EnqueueRange<T>(this Queue<T> q, T[] arr)
        {
            // Enqueues in array order and returns the same queue for chaining.
            foreach (var item in arr)
            {
                q.Enqueue(item);
            }
            return q;
        }

        /// <summary>
        /// Add Range by HashSet.
        /// </summary>
        public static void AddRange<T>(this HashSet<T> hashSet, IEnumerable<T> enumerable)
        {
            // HashSet.Add ignores items already in the set.
            foreach (var item in enumerable)
            {
                hashSet.Add(item);
            }
        }

        /// <summary>
        /// Mend the previous element in the list. But unless current was the first.
        /// </summary>
        public static T PreviousElement<T>(this IEnumerable<T> enumerable, T current)
        {
            // Returns the element just before the first one equal to current. If current is first,
            // default(T) is returned. If current is not found, the loop runs to the end and the
            // last element is returned. A null element throws on Equals.
            T previous = default(T), element;
            using (var enumerator = enumerable.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    element = enumerator.Current;
                    if (element.Equals(current))
                        break;
                    previous = enumerator.Current;
                }
            }
            return previous;
        }

        /// <summary>
        /// Mend the next element in the list. But unless current wast he last.
        /// </summary>
        public static T NextElement<T>(this IEnumerable<T> enumerable, T current)
        {
            // Returns the element just after the first one equal to current, or default(T) when
            // current is last or not found.
            T next = default(T), element;
            using (var enumerator = enumerable.GetEnumerator())
            {
                bool nextOne = false;
                while (enumerator.MoveNext())
                {
                    if (nextOne)
                    {
                        next = enumerator.Current;
                        break;
                    }
                    element = enumerator.Current;
                    if (element.Equals(current))
                        nextOne = true;
                }
            }
            return next;
        }

        /// <summary>
        /// Move index of collection element.
        /// </summary>
        public static IEnumerable<T> IndexMove<T>(this IEnumerable<T> source, bool leftOrRight = false)
        {
            // Rotates by one. With leftOrRight false the first item moves to the end, so [1, 2, 3]
            // gives [2, 3, 1]. With true the queue is reversed, rotated and reversed back, so the
            // last item moves to the front: [3, 1, 2]. An empty source throws from Dequeue.
            var resultCollection = new Queue<T>(source);
            if (leftOrRight)
                resultCollection = new Queue<T>(resultCollection.Reverse());
            var item = resultCollection.Dequeue();
            resultCollection.Enqueue(item);
            if (leftOrRight)
                resultCollection = new Queue<T>(resultCollection.Reverse());
            return resultCollection;
        }

        /// <summary>
        /// Convert to string.
        /// </summary>
        public static string ToString<TSource>
            (this IEnumerable<TSource> source, string fillChar)
        {
            // Puts the same separator between each pair of items with no line breaks. numOfRows 0
            // never matches the row counter, which starts at 1.
            return source.ToString(c => fillChar, null, 0);
        }

        /// <summary>
        /// Convert to string.
        /// </summary>
        public static string ToString<TSource>
            (this IEnumerable<TSource> source, Func<TSource, string> output, string fillChar)
        {
            // Like the overload above, but each item is rendered by output.
            return source.ToString(c => fillChar, output, 0);
        }

        /// <summary>
        /// Convert to string.
        /// </summary>
        public static string ToString<TSource>
            (this IEnumerable<TSource> source, Func<bool, string> fillStr, int numOfRows)
        {
            // fillStr receives true for the separator that ends a row, so it can choose a
            // different one there.
            return source.ToString(fillStr, null, numOfRows);
        }

        /// <summary>
        /// Convert to string.
        /// </summary>
        public static string ToString<TSource>
            (this IEnumerable<TSource> source, Func<bool, string> fillStr = null, Func<TSource, string> output = null, int numOfRows = -1)
        {
            // length is the 1-based position of the current item, and rowCount is its place in the
            // current row. object.ToString() with no arguments is an instance method, so
            // source.ToString() never reaches this extension; at least one argument must be
            // passed.
            StringBuilder content = new StringBuilder();
            int length = 1;
            int rowCount = 1;

            foreach (TSource item in source)
            {
                // A null item with no output delegate throws on ToString.
                if (output != null) content.Append(output(item));
                else content.Append(item.ToString());

                bool newLine = false;

                // show rows
                if (numOfRows == rowCount)
                {
                    // A line break is requested after every numOfRows items. Example with
                    // numOfRows 2, items a, b, c and fillStr giving ; at a row end and a comma
                    // otherwise: a, then a comma, then b; then a line break, then c.
                    rowCount = 1;
                    newLine = true;
                }
                else rowCount++;

                // The separator is written only between items, never after the last. Count()
                // enumerates source again for each item.
                if (length < source.Count() && fillStr != null)
                    content.Append(fillStr(newLine));

                // The line break goes after the separator.
                if (newLine)
                    content.AppendLine();

                length++;
            }

            return content.ToString();
        }

        /// <summary>
        /// Pad Left!
        /// </summary>
        public static IEnumerable<TSource> PadLeft<TSource>
            (this IEnumerable<TSource> source, int padCount, Func<TSource> fillContent)
        {
            // Prepends fillContent() results until the total reaches padCount. A source that is
            // already long enough comes back unchanged in a new list. Example: 2 items and
            // padCount 5 give 3 fills, then the items. fillContent runs once per fill, so it can
            // create distinct objects.
            var returnValue = new List<TSource>();
            var portal = Math.Max(0, padCount - source.Count());

            for (int i = 0; i < portal; i++)
            {
                returnValue.Add(fillContent());
            }

            returnValue.AddRange(source);
            return returnValue;
        }

        /// <summary>
        /// Pad Right!
        /// </summary>
        public static IEnumerable<TSource> PadRight<TSource>
            (this IEnumerable<TSource> source, int padCount, Func<TSource> fillContent)
        {
            // The mirror of PadLeft, with the fills placed after the items.
            var returnValue = new List<TSource>();
            var portal = Math.Max(0, padCount - source.Count());
            returnValue.AddRange(source);

            for (int i = 0; i < portal; i++)
            {
                returnValue.Add(fillContent());
            }
            return returnValue;
        }

        /// <summary>
        /// Split the collection by count.
        /// </summary>
        public static T[][] Split<T>(this IEnumerable<T> source, int segCount)
        {
            // Cuts the sequence into arrays of segCount items, with a shorter final one: 7 items
            // and segCount 3 give sizes 3, 3, 1. A segCount of 0 or less puts each item in its own
            // array. Empty input gives an empty array.
            List<T[]> list = new List<T[]>();
            var temp = new List<T>();

            int count = 0;
            using (var handle = source.GetEnumerator())
            {
                while (handle.MoveNext())
                {
                    temp.Add(handle.Current);
                    count++;

                    if (count >= segCount)
                    {
                        count = 0;
                        list.Add(temp.ToArray());
                        temp = new List<T>();
                    }
                }
            }

            // final seg
            if (temp.Count > 0)
                list.Add(temp.ToArray());

            return list.ToArray();
        }

        /// <summary>
        /// Merge, like AddRange, but get new list.
        /// </summary>
        public static IEnumerable<T> Combine<T>(this IEnumerable<T> aCollection, IEnumerable<T> bCollection)
        {
            // Copies the first sequence to a List and passes it to the IList overload.
            return aCollection.ToList().Combine(bCollection);
        }

        /// <summary>
        /// Merge, like AddRange, but get new list.
        /// </summary>
        public static IEnumerable<T> Combine<T>(this IList<T> aCollection, IEnumerable<T> bCollection)
        {
            // Returns a new list with a's items followed by b's; neither input is changed.
            var result = new List<T>(aCollection);
            result.AddRange(bCollection);
            return result;
        }

        /// <summary>
        /// Distinct by member.
        /// </summary>
        public static IEnumerable<TSource> Distinct<TSource, TMember>
            (this IEnumerable<TSource> source, Func<TSource, TMember> getMember)
        {
            // Keeps the first item for each distinct member value, in source order, using default
            // equality. Both lookups are linear List.Contains scans, and getMember runs twice for
            // each new member. The extra check also drops an item equal to one already kept, even
            // when its member differs.
            var returnValue = new List<TSource>();
            var membesrContainer = new List<TMember>();

            foreach (TSource item in source)
            {
                if (!membesrContainer.Contains(getMember(item)))
                {
                    membesrContainer.Add(getMember(item));

                    if (!returnValue.Contains(item))
                    {
                        returnValue.Add(item);
                    }
                }
            }

            return returnValue.ToArray();
        }

        /// <summary>
        /// Comparision with IEnumerator's List.Sort().
        /// </summary>
        public static IEnumerable<T> BaseSort<T>
            (this IEnumerable<T> source, Comparison<T> comparison)
        {
            // Copies, then sorts with List.Sort, which is not stable, so equal elements may change
            // order. The source is untouched.
            var returnValue = new List<T>(source);
            returnValue.Sort(comparison);
            return returnValue;
        }

        /// <summary>
        /// Pairs an element with its zero-based position, as produced by Enumerate.
        /// </summary>
        public struct EnumerateItem<T>
        {
            public T Item;
            public int Index;
        }

        public static IEnumerable<EnumerateItem<T>> Enumerate<T>(this IEnumerable<T> source)
        {
            // Lazy: nothing runs until the result is enumerated. The source enumerator is disposed
            // when the loop ends or when the caller stops early. Index starts at 0.
            int index = 0;

            using (var handle = source.GetEnumerator())
            {
                while (handle.MoveNext())
                {
                    yield return new EnumerateItem<T>()
                    {
                        Index = index,
                        Item = handle.Current
                    };

                    index++;
                }
            }
        }
    }
}
