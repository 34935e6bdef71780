/*
 * Signals text that DateTimeParser could not read as a date; the message quotes that text.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.Serialization.Exceptions;

public class DateTimeParseException : Exception
{
    public DateTimeParseException(string value)
        : base($"Could not parse value {value}")
    {
    }
}
