/*
 * Formats a date with the culture's long date pattern after removing the weekday part from that
 * pattern.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace BrareVan.LorbeRel.Family.Extensions;

internal static partial class DateTimeExtensions
{
    public static string ToLongDateStringLocalised(this in DateTime date, CultureInfo? culture = null)
    {
        culture ??= CultureInfo.DefaultThreadCurrentUICulture ?? CultureInfo.CurrentUICulture;

        // A pattern such as "dddd, MMMM d, yyyy" becomes " MMMM d, yyyy" after the replace, and
        // trimming spaces and commas leaves "MMMM d, yyyy".
        return date.ToString(WeekdayPattern().Replace(culture.DateTimeFormat.LongDatePattern, " ").Trim(' ', ','), culture);
    }

    [GeneratedRegex(@"\s*dddd\s*,?\s*")]
    private static partial Regex WeekdayPattern();
}
