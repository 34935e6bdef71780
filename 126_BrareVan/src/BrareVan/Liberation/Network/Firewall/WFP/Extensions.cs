/*
 * Joins two sequences lazily and treats a null sequence as empty, so optional lists can be
 * combined without null checks; elements come from the first sequence, then the second, only as
 * enumerated.
 */
using System.Collections.Generic;

namespace BrareVan.Liberation.Network.Firewall.WFP
{
    public static class Extensions
    {
        public static IEnumerable<T> ConcatSafe<T>(this IEnumerable<T>? first, IEnumerable<T>? second)
        {
            if (first != null)
            {
                foreach (var el in first)
                {
                    yield return el;
                }
            }

            if (second != null)
            {
                foreach (var el in second)
                {
                    yield return el;
                }
            }
        }
    }
}
