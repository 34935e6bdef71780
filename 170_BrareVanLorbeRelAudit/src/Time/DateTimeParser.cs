/*
 * Turns separate date and time strings from a shutdown event log entry into one DateTime and
 * reports parse failures to crash reporting. Each part first tries the remotely configured
 * formats, then DateTime.Parse with the BIOS language culture, and, if either step throws,
 * DateTime.Parse with the installed UI culture. An exception from that last step reaches Parse,
 * which picks the exception type from the current stage, attaches OS culture settings and returns
 * a failed result.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Audit.Configuration;
using BrareVan.LorbeRel.Audit.Exceptions;
using BrareVan.LorbeRel.Audit.Os;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace BrareVan.LorbeRel.Audit.Time;

public class DateTimeParser : IDateTimeParser
{
    private readonly ICrashReporting _crashReporting;
    private readonly IBIOSInfo _biosInfo;
    private readonly IOsInfo _osInfo;
    private readonly IRemoteFormatDateTimeParser _remoteFormatDateTimeParser;

    public DateTimeParser(ICrashReporting crashReporting, IBIOSInfo biosInfo, IOsInfo osInfo, IRemoteFormatDateTimeParser remoteFormatDateTimeParser)
    {
        _crashReporting = crashReporting;
        _biosInfo = biosInfo;
        _osInfo = osInfo;
        _remoteFormatDateTimeParser = remoteFormatDateTimeParser;
    }

    public async Task<DateTimeParseResult> Parse(string dateString, string timeString)
    {
        // progress records which part was being parsed when an exception is thrown; after both
        // parts succeed it moves to DateTime, so a failure while combining is reported as a
        // combined date-time failure.
        var progress = DateTimeStringPart.Date;
        try
        {
            var sleepDateParsed = await ParseDateTimeStringWithFallback(dateString, ParseDateTimeStringUsingInstalledCulture, progress);
            progress = DateTimeStringPart.Time;
            var sleepTimeParsed = await ParseDateTimeStringWithFallback(timeString, ParseDateTimeStringUsingInstalledCulture, progress);
            progress = DateTimeStringPart.DateTime;

            // Keeps the calendar date of the date part and adds only the time of day of the time
            // part, e.g. day D at 00:00 plus a time parsed as 21:15 on any day gives D at 21:15.
            return sleepTimeParsed is { Success: true, DateTime: not null }
                   && sleepDateParsed is { Success: true, DateTime: not null }
                ? new DateTimeParseResult(sleepDateParsed.DateTime.Value.Add(sleepTimeParsed.DateTime.Value.TimeOfDay), true)
                : new DateTimeParseResult();
        }
        catch (Exception e)
        {
            await SendException(progress, timeString, dateString, e);

            return new DateTimeParseResult();
        }
    }

    private async Task SendException(DateTimeStringPart progress, string timeString, string dateString, Exception? e = null)
    {
        var message = $"Failed to parse sleep DateTime value from unexpected shutdown EventLog event. Time: '{timeString}' Date: '{dateString}'";
                
        // The Time and Date stages map to their own exception types, any other stage gets the
        // general date-time one, and the caught exception is attached as inner exception when
        // present.
        AuditException exception = progress switch
        {
            DateTimeStringPart.Time => e == null
                ? new TimeParsingFailedAuditException(message)
                : new TimeParsingFailedAuditException(message, e),
            DateTimeStringPart.Date => e == null
                ? new DateParsingFailedAuditException(message)
                : new DateParsingFailedAuditException(message, e),
            _ => e == null
                ? new DateTimeParsingFailedAuditException(message)
                : new DateTimeParsingFailedAuditException(message, e)
        };

        // OS date and time culture settings are copied into Exception.Data so the report carries
        // the culture the strings were produced under.
        foreach (var entry in _osInfo.GetOsDateTimeCultureSettings())
        {
            exception.Data.Add(entry.Key, entry.Value);
        }
                
        await _crashReporting.SendException(exception);
    }

    private async Task<DateTimeParseResult> ParseDateTimeStringWithFallback(string dateTimeString, Func<string, DateTimeParseResult> fallback, DateTimeStringPart progress)
    {
        try
        {
            DateTimeParseResult result = new();
            
            switch (progress)
            {
                case DateTimeStringPart.Date:
                    result = await _remoteFormatDateTimeParser.ParseDate(dateTimeString);
                    break;
                case DateTimeStringPart.Time:
                    result = await _remoteFormatDateTimeParser.ParseTime(dateTimeString);
                    break;
            }

            // Reached when no remote format matched; DateTime.Parse throws rather than returning
            // false, and that throw sends control to the fallback.
            if (!result.Success)
            {
                var bIosCulture = new CultureInfo(_biosInfo.CurrentLanguage);
                var parsed = DateTime.Parse(dateTimeString, bIosCulture, DateTimeStyles.AssumeLocal);
                result = new DateTimeParseResult(parsed, true);
            }
            
            return result;
        }
        catch
        {
            // The fallback is not guarded, so its parse exception propagates to Parse.
            return fallback.Invoke(dateTimeString);
        }
    }

    private DateTimeParseResult ParseDateTimeStringUsingInstalledCulture(string dateTimeString)
    {
        return new DateTimeParseResult(
            DateTime.Parse(dateTimeString, CultureInfo.InstalledUICulture,
                DateTimeStyles.AssumeLocal), true);
    }
}
