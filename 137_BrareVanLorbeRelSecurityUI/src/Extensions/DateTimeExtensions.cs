/*
 * Formats a date with the short date pattern "d", using the default UI culture for new threads.
 */
using System;
using System.Globalization;

namespace BrareVan.LorbeRel.Security.UI.Extensions;

internal static class DateTimeExtensions
{
    public static string ToShortDateStringLocalised(in this DateTime date)
    {
        // If DefaultThreadCurrentUICulture is null, ToString falls back to the current thread
        // culture.
        return date.ToString("d", CultureInfo.DefaultThreadCurrentUICulture);
    }
}
