/*
 * Formats a translation key with a count, or returns null when there is nothing to count.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.DarkWebMonitor.Extensions;

internal static class TranslationKeysExtensions
{
	public static string? GetFormattedValueOrNull(this DarkWebMonitorTranslationKeys key, int count)
	{
		// A count of 0 or below gives null rather than a "0 items" text, so callers can hide the
		// label.
		if (count <= 0)
		{
			return null;
		}
		return key.GetEnumFormattedValue(count);
	}
}
