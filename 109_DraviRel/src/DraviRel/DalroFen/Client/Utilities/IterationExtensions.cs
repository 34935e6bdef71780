/*
 * Small helpers for joining items into strings, collecting the leaf nodes of a tree, hashing file
 * names for output, and converting to and from Unix time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraviRel.DalroFen.Client.Utilities;

public static class IterationExtensions
{
    internal static string ToArrayString<T>(this IEnumerable<T> items, string separator)
    {
        return string.Join(separator, items.Select(i => i.ToString()));
    }

    /// <summary>
    /// Walks the tree depth-first and lazily. A node whose child list is empty is yielded itself;
    /// otherwise the leaves of each child are yielded in order.
    /// </summary>
    public static IEnumerable<T> GetLeafsOf<T>(this T parent, Func<T, IList<T>> mapParentToChildren)
    {
        var children = mapParentToChildren(parent);
        if (children.Count == 0)
        {
            yield return parent;
        }
        else
        {
            foreach (var child in children)
            {
                var leafs = child.GetLeafsOf(mapParentToChildren);
                foreach (var leaf in leafs)
                {
                    yield return leaf;
                }
            }
        }
    }

    public static string FileNamesToHashes(this IList<string> fileNames)
    {
        return fileNames.Count == 0
            ? "[]"
            : "[" + string.Join(",", fileNames.Select(f => f.FileNameToHash())) + "]";
    }

    public static string FileNameToHash(this string fileName)
    {
        return $"{fileName.GetHashCode()}";
    }
    
    private static readonly DateTime _epoch = new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long ConvertToTimestamp(this DateTime value)
    {
        // Counts whole seconds since the Unix epoch; the cast drops any fraction.
        return (long) (value - _epoch).TotalSeconds;
    }

    public static DateTime TimeStampToDateTime(this long unixTimeStamp)
    {
        // The input is read as milliseconds since the Unix epoch.
        return _epoch.AddMilliseconds(unixTimeStamp);
    }
}
