/*
 * Formats a count into the key's localized text, returning null for zero or negative counts, e.g.
 * 0 gives null and 3 gives the text formatted with 3.
 */
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Monitor.Extensions;

internal static class TranslationKeysExtensions
{
    public static string? GetFormattedValueOrNull(this MonitorTranslationKeys key, int count)
    {
        if (count <= 0)
        {
            return null;
        }

        return key.GetEnumFormattedValue(count);
    }
}
