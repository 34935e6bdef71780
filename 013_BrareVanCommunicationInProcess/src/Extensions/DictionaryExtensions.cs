/*
 * Small helpers for dictionaries of lists and for reads that fall back to a computed default.
 */
namespace BrareVan.Communication.InProcess.Extensions;

internal static class DictionaryExtensions
{
    /// <summary>
    /// Creates the list on a key's first value and appends afterwards, so duplicates are kept.
    /// </summary>
    public static void Append<TKey, TVal>(this IDictionary<TKey, List<TVal>> dict, TKey key, TVal value)
    {
        if (dict.TryGetValue(key, out var subscribers))
        {
            subscribers.Add(value);
        }
        else
        {
            dict.Add(key, new List<TVal> { value });
        }
    }

    public static TResult? TryGetFrom<TKey, TValue, TResult>(this IDictionary<TKey, TValue> dict,
                                                             TKey key, Func<TValue, TResult?> func,
                                                             Func<TResult?> funcDefault)
        where TKey : notnull
    {
        // Only one of the two functions runs, so funcDefault is skipped entirely when the key is
        // present.
        return dict.TryGetValue(key, out var ev) ? func(ev) : funcDefault();
    }
}
