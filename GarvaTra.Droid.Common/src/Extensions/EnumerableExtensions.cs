/*
 * Adds an extension method that runs an action on each element of a sequence in order, walking the
 * sequence once.
 */
namespace GarvaTra.Droid.Common.Extensions
{
    using System;
    using System.Collections.Generic;

    public static class EnumerableExtensions
    {
        public static void Apply<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (T t in enumerable) { action(t); }
        }
    }
}
