/*
 * Small helpers for logging and conversion: joining items into one string, walking a tree
 * depth-first to its leaves, turning file names into hash strings, and converting between DateTime
 * values and Unix-epoch numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable
namespace BrareVan.MelranexDrop.Utilities
{
    public static class IterationExtensions
    {
        private static readonly DateTime _epoch =
            new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal static string ToArrayString<T>(this IEnumerable<T> items, string separator = ", ")
        {
            return string.Join(separator, items.Select(i => i.ToString()));
        }

        /// <summary>
        /// Leaves are yielded lazily in depth-first order: if A has children [B, C], B has none and
        /// C has [D], the result is B, D. A node with an empty child list yields itself, and the
        /// mapper must not return null.
        /// </summary>
        public static IEnumerable<T> GetLeafsOf<T>(this T parent, Func<T, IList<T>> mapParentToChildren)
        {
            var children = mapParentToChildren.Invoke(parent);
            if (children.Count == 0)
            {
                yield return parent;
                yield break;
            }

            foreach (var child in children)
            {
                var grandChildren = child.GetLeafsOf(mapParentToChildren);
                foreach (var grandChild in grandChildren)
                {
                    yield return grandChild;
                }
            }
        }

        public static string FileNamesToHashes(this IList<string> fileNames)
        {
            return fileNames.Count == 0
                ? "[]"
                : $"[{string.Join(",", fileNames.Select(f => f.FileNameToHash()))}]";
        }

        public static string FileNameToHash(this string fileName)
        {
            // string.GetHashCode is randomised per process on .NET Core, so these values can be
            // compared only within one run.
            return $"{fileName.GetHashCode()}";
        }

        public static long ConvertToTimestamp(this DateTime value)
        {
            // The result is whole seconds since the Unix epoch with the fraction truncated, so
            // 00:01:30.7 UTC on the epoch day gives 90.
            return (long)((value - _epoch).TotalSeconds);
        }

        public static DateTime TimeStampToDateTime(this long unixTimeStamp)
        {
            // The input is read as milliseconds since the epoch, and the result has Utc kind.
            return _epoch.AddMilliseconds(unixTimeStamp);
        }
    }
}
