namespace LorbeRel.Core.Common;

/// <summary>
/// Reads list values of the remote config, written as comma (or semicolon) separated text.
/// </summary>
public static class ConfigValueExtensions
{
    private static readonly char[] Separators = [',', ';'];

    /// <summary>
    /// The trimmed, non-empty items; null when the value is null or holds no item.
    /// </summary>
    public static string[]? GetStringArray(this string? value)
    {
        var items = value?.Split(Separators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return items is { Length: > 0 } ? items : null;
    }

    /// <summary>
    /// Each item parsed as a member name of <typeparamref name="T"/> (case ignored); items that don't parse give <paramref name="invalidValue"/>.
    /// </summary>
    public static T[] GetEnumArray<T>(this string? value, T invalidValue) where T : struct, Enum =>
        (value.GetStringArray() ?? [])
        .Select(item => Enum.TryParse<T>(item, true, out var parsed) && !int.TryParse(item, out _) ? parsed : invalidValue)
        .ToArray();

    /// <summary>
    /// Pairs written as "first|second" items; null when the value holds no item, an item without two parts throws.
    /// </summary>
    public static Tuple<string, string>[]? GetStringTuples(this string? value) =>
        value.GetStringArray()?.Select(item => item.Split('|', StringSplitOptions.TrimEntries) is [var first, var second]
                ? Tuple.Create(first, second)
                : throw new FormatException($"'{item}' is not a pair of values."))
            .ToArray();
}
