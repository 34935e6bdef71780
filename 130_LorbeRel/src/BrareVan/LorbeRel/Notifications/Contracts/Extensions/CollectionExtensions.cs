/*
 * Compares two string-keyed dictionaries by content rather than by reference, regardless of
 * insertion order.
 */
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Notifications.Contracts.Extensions;

internal static class CollectionExtensions
{
    public static bool CompareDictionary<TValueType>(
        this Dictionary<string, TValueType>? source,
        Dictionary<string, TValueType>? destination)
    {
        // Two nulls count as equal; exactly one null counts as unequal.
        if (source is null || destination is null)
        {
            return source is null && destination is null;
        }

        // Both sides are sorted by key, then the pairs are compared in turn on key and value. For
        // example, {a:1, b:2} equals {b:2, a:1}, while any difference in count fails.
        return source.OrderBy(kvp => kvp.Key).SequenceEqual(destination.OrderBy(kvp => kvp.Key));
    }
}
