/*
 * String helpers for display and comparison. Two of them replace a value with a placeholder when
 * no relevant feature state is RUNNING, and the rest compare or trim using ordinal,
 * case-insensitive matching.
 */
using System;
using System.Linq;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

internal static class StringExtensions
{
    public static string ToDashIfNotRunning(this string value, params ThreatProtectionFeatureState[] relevantStates)
    {
        // All is true for an empty array, so calling with no states always gives "-" here and "0"
        // below.
        return relevantStates.All(s => s != ThreatProtectionFeatureState.RUNNING)
                ? "-"
                : value;
    }

        public static string ToZeroIfNotRunning(this string value, params ThreatProtectionFeatureState[] relevantStates)
    {
        return relevantStates.All(s => s != ThreatProtectionFeatureState.RUNNING)
                ? "0"
                : value;
    }

    public static bool ContainsIgnoringCase(this string value, string other) => value.IndexOf(other, StringComparison.OrdinalIgnoreCase) >= 0;

    public static bool EqualsIgnoringCase(this string value, string other) => string.Equals(value, other, StringComparison.OrdinalIgnoreCase);

    public static string RemoveEndIgnoringCase(this string value, string stringToRemove)
    {
        if (string.IsNullOrEmpty(value)
            || string.IsNullOrEmpty(stringToRemove)
            || !value.EndsWith(stringToRemove, StringComparison.OrdinalIgnoreCase))
        {
            return value;
        }

        // Since EndsWith is already true, LastIndexOf finds that suffix, so "ScanLog" minus "LOG"
        // gives "Scan"; null or empty input is returned as is.
        return value.Substring(0, value.LastIndexOf(stringToRemove, StringComparison.OrdinalIgnoreCase));
    }
}
