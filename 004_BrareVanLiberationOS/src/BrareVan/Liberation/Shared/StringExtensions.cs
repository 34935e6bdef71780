using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BrareVan.Liberation.Shared;

public static class StringExtensions
{
    public static bool ContainsIgnoringCase(this string? value, string part) =>
        value?.Contains(part, StringComparison.OrdinalIgnoreCase) == true;

    public static bool ContainsIgnoringCase(this IEnumerable<string> values, string value) =>
        values.Contains(value, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The trimmed text, or an empty string for null.
    /// </summary>
    public static string TrimOrDefault(this string? value) => value?.Trim() ?? string.Empty;

    public static bool IsNullOrEmpty(this string? value) => string.IsNullOrEmpty(value);

    public static bool IsNullOrWhiteSpace(this string? value) => string.IsNullOrWhiteSpace(value);

    public static string SafeToLowercaseString(this Architecture architecture) =>
        architecture.ToString().ToLowerInvariant();
}
