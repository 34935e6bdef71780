namespace LorbeRel.Shared;

public static class StringExtensions
{
    public static bool EqualsIgnoringCase(this string? value, string? other) =>
        string.Equals(value, other, StringComparison.OrdinalIgnoreCase);

    public static bool IsNullOrEmpty(this string? value) => string.IsNullOrEmpty(value);

    public static bool IsNullOrWhiteSpace(this string? value) => string.IsNullOrWhiteSpace(value);

    public static string Join(this IEnumerable<string> values, string separator) => string.Join(separator, values);

    public static bool StartsWithIgnoringCase(this string? value, string prefix) =>
        value?.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) == true;

    /// <summary>
    /// Keeps the last maxLength characters: the start is cut off.
    /// </summary>
    public static string TrimStartToMaxLength(this string? value, int maxLength) =>
        value is null ? string.Empty : value.Length <= maxLength ? value : value[^maxLength..];

    /// <summary>
    /// Adds name=value to the link's query, unless the value is empty.
    /// </summary>
    public static string AddNonEmptyParameterToLink(this string link, string name, string? value)
    {
        if (string.IsNullOrEmpty(value))
            return link;

        var separator = link.Contains('?') ? '&' : '?';
        return $"{link}{separator}{Uri.EscapeDataString(name)}={Uri.EscapeDataString(value)}";
    }

    /// <summary>
    /// The same as <see cref="AddNonEmptyParameterToLink"/>, on a Uri.
    /// </summary>
    public static Uri AddNonEmptyParameter(this Uri uri, string name, string? value) =>
        new(uri.OriginalString.AddNonEmptyParameterToLink(name, value), UriKind.RelativeOrAbsolute);
}
