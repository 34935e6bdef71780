/*
 * Contract that parses optional date and time strings separately and asynchronously, each into its
 * own result.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Audit.Time;

public interface IRemoteFormatDateTimeParser
{
    public Task<DateTimeParseResult> ParseDate(string? dateString);
    public Task<DateTimeParseResult> ParseTime(string? timeString);
}
