/*
 * Which part of a date/time string is meant: date, time or both.
 */
namespace BrareVan.LorbeRel.Audit.Time;

enum DateTimeStringPart
{
    Date,
    Time,
    DateTime
}
