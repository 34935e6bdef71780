/*
 * Contract that asynchronously parses optional date and time strings into one result.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Audit.Time;

public interface IDateTimeParser
{
    Task<DateTimeParseResult> Parse(string? dateString, string? timeString);
}
