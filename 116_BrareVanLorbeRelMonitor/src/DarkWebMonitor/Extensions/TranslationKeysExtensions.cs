using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Extensions;

/// <summary>
/// Translation helpers that suppress text when there is nothing to count.
/// </summary>
internal static class TranslationKeysExtensions
{
    /// <summary>
    /// Retrieves the translated string for the specified enum key using the provided count,
    /// or returns <c>null</c> if <paramref name="count"/> is not positive.
    /// </summary>
    /// <param name="key">The enum key used to look up the corresponding message in the translation dictionary.</param>
    /// <param name="count">
    /// The count value to apply when retrieving the translated string.
    /// If less than or equal to zero, the value is treated as invalid and <c>null</c> is returned.
    /// </param>
    /// <returns>
    /// The translated string for the given enum key formatted with <paramref name="count"/>,
    /// or <c>null</c> if <paramref name="count"/> is zero or less.
    /// </returns>
    public static string? GetFormattedValueOrNull(this DarkWebMonitorTranslationKeys key, int count) =>
        count > 0
            ? key.GetEnumFormattedValue(count)
            : null;
}
