// Stand-in for the LinqTools library (a LINQ subset the game imports instead of System.Linq):
// each query the files call hands on to System.Linq.Enumerable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LinqTools
{
    public static class LinqEx
    {
        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.Where(source, predicate); }
        public static IEnumerable<R> Select<T, R>(this IEnumerable<T> source, Func<T, R> selector) { return Enumerable.Select(source, selector); }
        public static IEnumerable<R> SelectMany<T, R>(this IEnumerable<T> source, Func<T, IEnumerable<R>> selector) { return Enumerable.SelectMany(source, selector); }
        public static List<T> ToList<T>(this IEnumerable<T> source) { return Enumerable.ToList(source); }
        public static T[] ToArray<T>(this IEnumerable<T> source) { return Enumerable.ToArray(source); }
        public static T First<T>(this IEnumerable<T> source) { return Enumerable.First(source); }
        public static T FirstOrDefault<T>(this IEnumerable<T> source) { return Enumerable.FirstOrDefault(source); }
        public static T FirstOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.FirstOrDefault(source, predicate); }
        public static T Last<T>(this IEnumerable<T> source) { return Enumerable.Last(source); }
        public static T ElementAt<T>(this IEnumerable<T> source, int index) { return Enumerable.ElementAt(source, index); }
        public static R Min<T, R>(this IEnumerable<T> source, Func<T, R> selector) { return Enumerable.Min(source, selector); }
        public static R Max<T, R>(this IEnumerable<T> source, Func<T, R> selector) { return Enumerable.Max(source, selector); }
        public static float Sum<T>(this IEnumerable<T> source, Func<T, float> selector) { return Enumerable.Sum(source, selector); }
        public static bool Any<T>(this IEnumerable<T> source) { return Enumerable.Any(source); }
        public static bool Any<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.Any(source, predicate); }
        public static int Count<T>(this IEnumerable<T> source) { return Enumerable.Count(source); }
        public static bool Contains<T>(this IEnumerable<T> source, T value) { return Enumerable.Contains(source, value); }
        public static IEnumerable<T> Intersect<T>(this IEnumerable<T> first, IEnumerable<T> second) { return Enumerable.Intersect(first, second); }
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> first, IEnumerable<T> second) { return Enumerable.Concat(first, second); }
        public static IEnumerable<T> Reverse<T>(this IEnumerable<T> source) { return Enumerable.Reverse(source); }
        public static IEnumerable<T> Skip<T>(this IEnumerable<T> source, int count) { return Enumerable.Skip(source, count); }
        public static IEnumerable<T> SkipWhile<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.SkipWhile(source, predicate); }
        public static IEnumerable<T> Take<T>(this IEnumerable<T> source, int count) { return Enumerable.Take(source, count); }
    }
}
