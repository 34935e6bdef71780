namespace LorbeRel.Shared;

public static class CollectionExtensions
{
    /// <summary>
    /// An empty array for null; otherwise a copy.
    /// </summary>
    public static T[] SafeToArray<T>(this IEnumerable<T>? source) => source?.ToArray() ?? [];

    public static bool IsNullOrEmpty<T>(this IEnumerable<T>? source) => source is null || !source.Any();

    public static bool ContainsInArray<T>(this T[] array, T value) => Array.IndexOf(array, value) >= 0;

    public static T? FirstOrDefaultOfType<T>(this IEnumerable<object> source) => source.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Keeps the first element of each key.
    /// </summary>
    public static IEnumerable<T> MelranexDistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
    {
        var seen = new HashSet<TKey>();
        return source.Where(item => seen.Add(keySelector(item)));
    }

    public static TResult[] SelectToArray<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) => source.Select(selector).ToArray();

    public static void AddRange<T>(this ICollection<T> target, IEnumerable<T> items) => items.ForEach(target.Add);

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
            action(item);
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
    {
        var index = 0;
        foreach (var item in source)
            action(item, index++);
    }
}
