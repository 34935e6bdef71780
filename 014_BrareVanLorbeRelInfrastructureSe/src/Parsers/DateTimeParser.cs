/*
 * Turns text into DateTimeOffset, DateTime or their nullable forms. Each path goes through
 * ParseDateTimeOffset, and the nullable forms return null for blank text instead of throwing.
 */
using System;
using System.Globalization;
using BrareVan.LorbeRel.Infrastructure.Serialization.Exceptions;

namespace BrareVan.LorbeRel.Infrastructure.Serialization.Parsers;

internal static class DateTimeParser
{
    public static DateTime ParseDateTime(string value)
    {
        DateTimeOffset dateTimeOffset = ParseDateTimeOffset(value);
        // Converts to a UTC DateTime, so 10:00+03:00 becomes 07:00 UTC and the original offset is
        // dropped.
        return dateTimeOffset.UtcDateTime;
    }

    public static DateTime? ParseNullableDateTime(string value)
    {
        return string.IsNullOrWhiteSpace(value) ? null : ParseDateTime(value);
    }

    public static DateTimeOffset? ParseNullableDateTimeOffset(string value)
    {
        return string.IsNullOrWhiteSpace(value) ? null : ParseDateTimeOffset(value);
    }

    public static DateTimeOffset ParseDateTimeOffset(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new DateTimeParseException(value);
        }

        // Invariant culture keeps parsing independent of the machine locale. Text without an
        // offset is read as UTC rather than local time.
        if (DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTimeOffset offsetDateTime))
        {
            return offsetDateTime;
        }

        throw new DateTimeParseException(value);
    }
}
