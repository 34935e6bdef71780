/*
 * Adds a dictionary entry only when the condition is true, so optional entries can be written
 * inline.
 */
using System.Collections.Generic;

namespace BrareVan.BrazeWrapper.Http.Extensions;

internal static class CollectionExtensions
{
    public static void AddWhen<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, bool condition, TKey key, TValue value)
    {
        if (condition)
        {
            // Add is used rather than the indexer, so a key that is already present makes the call
            // throw.
            dictionary.Add(key, value);
        }
    }
}
