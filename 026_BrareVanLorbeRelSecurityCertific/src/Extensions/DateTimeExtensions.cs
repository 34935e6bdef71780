/*
 * Formats a date with the short date pattern of the default UI culture for new threads.
 */
using System;
using System.Globalization;

namespace BrareVan.LorbeRel.Security.Certificates.App.Extensions;

public static class DateTimeExtensions
{
    public static string ToShortDateStringLocalised(this in DateTime date)
    {
        return date.ToString("d", CultureInfo.DefaultThreadCurrentUICulture);
    }
}
