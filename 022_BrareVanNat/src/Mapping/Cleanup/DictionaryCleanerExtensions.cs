/*
 * Lets callers drop matching dictionary entries in one call, discarding the list of removed keys.
 */
namespace BrareVan.Nat.Mapping.Cleanup;

internal static class DictionaryCleanerExtensions
{
    public static void RemoveIf<K, V>(this Dictionary<K, V> valuesDict, Func<KeyValuePair<K, V>, bool> filter)
    {
        var cleaner = new DictionaryCleaner<K, V>(valuesDict);
        cleaner.Cleanup(filter);
    }
}
