namespace LorbeRel.Shared;

public static class ValueExtensions
{
    /// <summary>
    /// The value's text in lower case ("True" becomes "true"); empty for null.
    /// </summary>
    public static string SafeToLowercaseString<T>(this T value) => value?.ToString()?.ToLowerInvariant() ?? string.Empty;
}
