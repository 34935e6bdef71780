/*
 * Joins two configuration key parts with a colon, skipping any blank part so no stray delimiter
 * appears.
 */
namespace BrareVan.Infrastructure.Settings.Configuration;

internal static class DelimitedKeyBuilder
{
    private const string Delimiter = ":";

    /// <summary>
    /// For example, ("App", "Theme") gives "App:Theme", (" ", "Theme") gives "Theme", and (" ",
    /// null) gives an empty string.
    /// </summary>
    public static string Combine(string first, string second) =>
        string.IsNullOrWhiteSpace(first) ? second ?? string.Empty
            : string.IsNullOrWhiteSpace(second) ? first
            : $"{first}{Delimiter}{second}";
}
