/*
 * Immutable parsed DateTime plus success flag; the default value means failure with a null
 * DateTime.
 */
using System;

namespace BrareVan.LorbeRel.Audit.Time;

public readonly struct DateTimeParseResult
{
    public DateTimeParseResult(DateTime? dateTime, bool success)
    {
        Success = success;
        DateTime = dateTime;
    }

    public bool Success { get; }
    public DateTime? DateTime { get; }
}
