/*
 * Parses date and time strings against format lists fetched from remote configuration, using the
 * invariant culture. A date is accepted only when it falls in the current or previous calendar
 * month and is not in the future, while a time is tried against every format and midday designator
 * pair until one fits. Failure is returned as a result with Success false, not thrown.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Audit.Time;

public class RemoteFormatDateTimeParser : IRemoteFormatDateTimeParser
{
    private IServiceRemoteConfigSettings remoteConfigSettings;
    private IDateTimeProvider dateTimeProvider;

    public RemoteFormatDateTimeParser(IServiceRemoteConfigSettings remoteConfigSettings, IDateTimeProvider dateTimeProvider)
    {
        this.remoteConfigSettings = remoteConfigSettings;
        this.dateTimeProvider = dateTimeProvider;
    }

    public async Task<DateTimeParseResult> ParseDate(string dateString)
    {
        var dateFormats = await remoteConfigSettings.GetKnownDateFormats();
        foreach (var dateFormat in dateFormats)
        {
            var dateParsed = DateTime.TryParseExact(
                    dateString,
                    dateFormat,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeLocal,
                    out var dateTime) &&
                IsMonthValid(dateTime) &&
                !IsFutureDate(dateTime);

            if (dateParsed)
            {
                return new DateTimeParseResult(dateTime, true);
            }
        }

        return new DateTimeParseResult(null, false);
    }

    public async Task<DateTimeParseResult> ParseTime(string timeString)
    {
        var timeFormats = await remoteConfigSettings.GetKnownTimeFormats();
        var middayDesignators = await remoteConfigSettings.GetKnownMiddayDesignators();
        // InvariantCulture is read-only, so a clone is needed before its AM and PM designators can
        // be overwritten; the same clone is reused and rewritten on every attempt.
        var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();

        foreach (var timeFormat in timeFormats)
        {
            // First success wins: formats are tried in order, and for each format every designator
            // pair; an empty format or designator list yields failure.
            var result = ParseTimeUsingDesignators(timeString, timeFormat, culture, middayDesignators);
            if (result.Success)
            {
                return result;
            }
        }

        return new DateTimeParseResult(null, false);
    }

    private DateTimeParseResult ParseTimeUsingDesignators(
        string timeString,
        string format,
        CultureInfo culture,
        Tuple<string, string>[] midDayDesignators)
    {
        foreach (var designator in midDayDesignators)
        {
            culture.DateTimeFormat.AMDesignator = designator.Item1;
            culture.DateTimeFormat.PMDesignator = designator.Item2;

            var timeParsed = DateTime.TryParseExact(
                timeString,
                format,
                culture,
                DateTimeStyles.AssumeLocal,
                out var timeParseResult);
            
            if (timeParsed)
            {
                return new DateTimeParseResult(timeParseResult, true);
            }
        }

        return new DateTimeParseResult(null, false);
    }

    private bool IsMonthValid(DateTime date)
    {
        // Accepts the current month of this year or the previous month; the third clause covers
        // January, where the previous month, December, belongs to last year and the second clause
        // compares it with the wrong year.
        return date.Month == dateTimeProvider.Now.Month && date.Year == dateTimeProvider.Now.Year ||
               date.Month == dateTimeProvider.Now.AddMonths(-1).Month && date.Year == dateTimeProvider.Now.Year ||
               date.Month == dateTimeProvider.Now.AddMonths(-1).Month && date.Year == dateTimeProvider.Now.AddMonths(-1).Year;
    }

    private bool IsFutureDate(DateTime date)
    {
        // Strictly later than now; a date-only format parses to midnight, so today's date passes.
        return date > dateTimeProvider.Now;
    }
}
