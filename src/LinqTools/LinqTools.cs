/*
 * Thin extension wrappers that forward each call unchanged to System.Linq.Enumerable, so code that
 * imports LinqTools gets the same sorting, listing, searching and checking.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LinqTools
{
    /// <summary>
    /// The query operators the game uses, with the same meaning as System.Linq.
    /// </summary>
    public static class LinqExtensions
    {
        /// <summary>
        /// Deferred and stable, as in Enumerable: elements with equal keys keep their source order.
        /// </summary>
        public static IOrderedEnumerable<T> OrderBy<T, K>(this IEnumerable<T> source, Func<T, K> key)
        {
            return Enumerable.OrderBy(source, key);
        }

        public static IOrderedEnumerable<T> OrderByDescending<T, K>(this IEnumerable<T> source, Func<T, K> key)
        {
            return Enumerable.OrderByDescending(source, key);
        }

        /// <summary>
        /// Only breaks ties left by an earlier OrderBy or OrderByDescending on the same sequence.
        /// </summary>
        public static IOrderedEnumerable<T> ThenByDescending<T, K>(this IOrderedEnumerable<T> source, Func<T, K> key)
        {
            return Enumerable.ThenByDescending(source, key);
        }

        /// <summary>
        /// Runs the query at once and copies the results into a new list.
        /// </summary>
        public static List<T> ToList<T>(this IEnumerable<T> source)
        {
            return Enumerable.ToList(source);
        }

        /// <summary>
        /// Throws InvalidOperationException when nothing matches.
        /// </summary>
        public static T First<T>(this IEnumerable<T> source, Func<T, bool> match)
        {
            return Enumerable.First(source, match);
        }

        /// <summary>
        /// Returns true for an empty source, as Enumerable.All does.
        /// </summary>
        public static bool All<T>(this IEnumerable<T> source, Func<T, bool> match)
        {
            return Enumerable.All(source, match);
        }
    }
}
