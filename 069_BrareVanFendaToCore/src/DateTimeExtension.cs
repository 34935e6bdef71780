/*
 * Formats a date as its year and month only, such as "2022-01".
 */
namespace BrareVan.FendaTo.Core;

public static class DateTimeExtension
{
    public static string ToVeryShortDateString(this in DateTime date) =>
        date.ToString("yyyy-MM");
}
