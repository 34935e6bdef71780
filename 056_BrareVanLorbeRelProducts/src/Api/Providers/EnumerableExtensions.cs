/*
 * Compares two sequences element by element, treating two null references as equal and exactly one
 * null as unequal.
 */
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Products.Api.Providers;

public static class EnumerableExtensions
{
    public static bool SafeSequenceEqual<T>(this IEnumerable<T> source, IEnumerable<T> other)
    {
        if (source == other)
            return true;

        if (source == null || other == null)
            return false;

        return source.SequenceEqual(other);
    }
}
