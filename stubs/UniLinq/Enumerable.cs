// Stand-in for UniLinq (the copy of LINQ to Objects inside Unity's assemblies): forwards to System.Linq.
using System;
using System.Collections.Generic;
using System.Linq;
using Linq = System.Linq.Enumerable;

namespace UniLinq
{
    public static class Enumerable
    {
        public static bool Any<TSource>(this IEnumerable<TSource> source) { return Linq.Any(source); }
        public static bool Any<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) { return Linq.Any(source, predicate); }
        public static IEnumerable<TSource> AsEnumerable<TSource>(this IEnumerable<TSource> source) { return source; }
        public static bool Contains<TSource>(this IEnumerable<TSource> source, TSource value) { return Linq.Contains(source, value); }
        public static int Count<TSource>(this IEnumerable<TSource> source) { return Linq.Count(source); }
        public static int Count<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) { return Linq.Count(source, predicate); }
        public static IEnumerable<TSource> Distinct<TSource>(this IEnumerable<TSource> source) { return Linq.Distinct(source); }
        public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source) { return Linq.FirstOrDefault(source); }
        public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) { return Linq.FirstOrDefault(source, predicate); }
        public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) { return Linq.OrderBy(source, keySelector); }
        public static IOrderedEnumerable<TSource> OrderByDescending<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) { return Linq.OrderByDescending(source, keySelector); }
        public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector) { return Linq.Select(source, selector); }
        public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, int, TResult> selector) { return Linq.Select(source, selector); }
        public static float Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, float> selector) { return Linq.Sum(source, selector); }
        public static TSource[] ToArray<TSource>(this IEnumerable<TSource> source) { return Linq.ToArray(source); }
        public static List<TSource> ToList<TSource>(this IEnumerable<TSource> source) { return Linq.ToList(source); }
        public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) { return Linq.Where(source, predicate); }
        public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, Func<TSource, int, bool> predicate) { return Linq.Where(source, predicate); }
    }
}
