/*
 * Lazily yields each item of the first sequence that matches no item of the second under the given
 * pairwise predicate, rescanning the second sequence for every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;

internal static class EnumerableExtensions
{
    internal static IEnumerable<T> ExceptWhere<T>(this IEnumerable<T> first, IEnumerable<T> second,
        Func<T, T, bool> predicate)
    {
        foreach (var firstItem in first)
        {
            if (!second.Any(secondItem => predicate(firstItem, secondItem)))
            {
                yield return firstItem;
            }
        }
    }
}
