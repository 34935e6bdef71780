/*
 * Turns event log records into a list of system Up and Down events for auditing.
 * ReadSystemPowerEvents walks every record from a reader opened at a given oldest time and adds a
 * plain entry for each listed event id. Two special records are expanded into paired Down and Up
 * entries: a power troubleshooter record supplies the sleep and wake times. An unexpected shutdown
 * record supplies the shutdown time, and the record's own creation time is used as the startup. A
 * parse failure in one record is reported and that record is skipped, while any other failure
 * during the walk yields an empty result.
 */
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Audit.Exceptions;
using BrareVan.LorbeRel.Audit.Models;
using BrareVan.LorbeRel.Audit.Os;
using BrareVan.LorbeRel.Audit.Time;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Audit.EventLog;

internal partial class EventLogSource : IEventLogSource
{
    private readonly IAuditEventLogReaderFactory _auditEventLogReaderFactory;
    private readonly ICrashReporting _crashReporting;
    /// <summary>
    /// Parses the unexpected shutdown strings. Sleep and wake times use DateTime.Parse directly.
    /// </summary>
    private readonly IDateTimeParser _dateTimeParser;
    private readonly IOsInfo _osInfo;
    private readonly IDeveloperAnalytics _developerAnalytics;

    /// <summary>
    /// These service names are probed only to add detail to the failure report when reading the log
    /// fails.
    /// </summary>
    private const string EventLogServiceName = "EventLog";
    private const string RemoteProcedureCallServiceName = "RpcSs";
    private const string RpcEndpointMapper = "RpcEptMapper";
    private const string DcomServerProcessLauncher = "DcomLaunch";
    private const string TcpIpNetBiosHelper = "lmhosts";

    private const string PowerTroubleshooterProviderName = "Microsoft-Windows-Power-Troubleshooter";
    private const string EventLogProviderName = "EventLog";
    /// <summary>
    /// Matches runs of non-ASCII characters, which NormalizeString deletes before date strings are
    /// parsed.
    /// </summary>
    private const string InvisibleCharacterRegexPattern = "[^\\u0000-\\u007F]+";

    /// <summary>
    /// The special records read properties 0 and 1. A record with fewer properties is skipped
    /// without any report.
    /// </summary>
    private const int MinEventPropertiesCount = 2;

    public EventLogSource(ICrashReporting crashReporting,
        IAuditEventLogReaderFactory auditEventLogReaderFactory,
        IDateTimeParser dateTimeParser,
        IOsInfo osInfo,
        IDeveloperAnalytics developerAnalytics)
    {
        _crashReporting = crashReporting;
        _auditEventLogReaderFactory = auditEventLogReaderFactory;
        _dateTimeParser = dateTimeParser;
        _osInfo = osInfo;
        _developerAnalytics = developerAnalytics;
    }

    /// <summary>
    /// An id listed as both up and down produces both an Up and a Down entry with the same time.
    /// The special checks run independently of the id lists, so one record can yield several
    /// entries. Entries keep the order in which records were read.
    /// </summary>
    public IEnumerable<SystemPowerEvent> ReadSystemPowerEvents(IList<EventLogEventId> eventIdsForSystemUp,
        IList<EventLogEventId> eventIdsForSystemDown, DateTime oldestEventTime)
    {
        try
        {
            var filteredEventRecords = new List<SystemPowerEvent>();
            // The using declaration disposes the reader on both the success path and the failure
            // path.
            using var eventLogReader = _auditEventLogReaderFactory.Create(oldestEventTime);
            var eventInstance = eventLogReader.ReadEvent();
            while (eventInstance != null)
            {
                if (eventIdsForSystemUp.Any(id => (int) id == eventInstance.Id))
                {
                    // TimeCreated.Value throws if the record has no creation time, and the outer
                    // catch turns that into an empty result.
                    filteredEventRecords.Add(new SystemPowerEvent
                    {
                        Created = eventInstance.TimeCreated.Value.ToUniversalTime(),
                        Status = SystemPowerStatus.Up,
                        EventLogEventId = (EventLogEventId) eventInstance.Id
                    });
                }

                if (eventIdsForSystemDown.Any(id => (int) id == eventInstance.Id))
                {
                    filteredEventRecords.Add(new SystemPowerEvent
                    {
                        Created = eventInstance.TimeCreated.Value.ToUniversalTime(),
                        Status = SystemPowerStatus.Down,
                        EventLogEventId = (EventLogEventId) eventInstance.Id
                    });
                }

                if (IsPowerTroubleshooterEvent(eventInstance))
                {
                    HandlePowerTroubleshooterEvent(eventInstance, filteredEventRecords);
                }

                if (IsEventLogUnexpectedShutdownEvent(eventInstance))
                {
                    // Blocks on the async handler so that its entries are in the list before the
                    // next record is read.
                    HandleEventLogUnexpectedShutdownEvent(eventInstance, filteredEventRecords).GetAwaiter().GetResult();
                }

                eventInstance = eventLogReader.ReadEvent();
            }

            return filteredEventRecords;
        }
        catch (Exception ex)
        {
            // Investigate sudden failures to parse event log.
            var exception = new AuditException("Failed to parse EventLog events", ex);
            // Service statuses are read at the moment of failure and attached to the exception
            // data for the crash report.
            exception.Data.Add("EventLogStatus", GetServiceStatus(EventLogServiceName));
            exception.Data.Add("RPCServiceStatus", GetServiceStatus(RemoteProcedureCallServiceName));
            exception.Data.Add("RPCEndpointMapperServiceStatus", GetServiceStatus(RpcEndpointMapper));
            exception.Data.Add("TcpIpNetBIOSHelperServiceStatus", GetServiceStatus(TcpIpNetBiosHelper));
            exception.Data.Add("DcomServerProcessLauncher", GetServiceStatus(DcomServerProcessLauncher));

            _crashReporting.SendException(exception);

            // Entries gathered before the failure are discarded, and the caller gets an empty
            // sequence instead of the exception.
            return Array.Empty<SystemPowerEvent>();
        }
    }

    /// <summary>
    /// Does not throw. Any failure, such as an unknown service name, becomes Unknown(message).
    /// </summary>
    private static string GetServiceStatus(string serviceName)
    {
        try
        {
            using var rpcsService = new ServiceController(serviceName);
            return rpcsService.Status.ToString();
        }
        catch (Exception ex)
        {
            return $"Unknown({ex.Message})";
        }
    }

    /// <summary>
    /// Both checks pair an event id with a provider name compared without regard to case, so the
    /// same id from another provider is ignored.
    /// </summary>
    private static bool IsPowerTroubleshooterEvent(AuditEventRecord eventRecord)
    {
        return eventRecord.Id == 1 && eventRecord.ProviderName.EqualsIgnoringCase(PowerTroubleshooterProviderName);
    }

    private static bool IsEventLogUnexpectedShutdownEvent(AuditEventRecord eventRecord)
    {
        return eventRecord.Id == 6008 && eventRecord.ProviderName.EqualsIgnoringCase(EventLogProviderName);
    }

    /// <summary>
    /// Property 0 is the sleep time and property 1 the wake time. Each normalized string stays
    /// empty unless its property was text, and both are included in the format failure report.
    /// </summary>
    private void HandlePowerTroubleshooterEvent(AuditEventRecord eventRecord,
        List<SystemPowerEvent> filteredEventRecords)
    {
        var normalizedSleepDateTimeString = string.Empty;
        var normalizedWakeDateTimeString = string.Empty;

        try
        {
            if (eventRecord.Properties.Length < MinEventPropertiesCount)
            {
                return;
            }

            var sleepDateTime = ParseEventLogDateTime(eventRecord.Properties[0].Value,
                ref normalizedSleepDateTimeString);
            var wakeDateTime =
                ParseEventLogDateTime(eventRecord.Properties[1].Value, ref normalizedWakeDateTimeString);

            if (wakeDateTime == sleepDateTime)
            {
                // not really a sleep event (and probably got recorded as unexpected shutdown event in the EventLog)
                // skip this one. By doing this, any possibly gaps are logged as unexpected shutdowns
                return;
            }

            // multiple sleep wake cycles can be recorded in that one event. We will just log this as was sleeping for the whole time
            // this means we could be missing some start events (since real time may span across different days) but
            // there is not really anything we can do about it - should still be much better than not having any info
            var sleepWakeId = Guid.NewGuid();
            // Both entries share one new PairId so the sleep can be matched with its wake. The
            // local times are converted to UTC.
            var sleepEvent = new PairedSystemPowerEvent
            {
                Created = sleepDateTime.ToUniversalTime(),
                Status = SystemPowerStatus.Down,
                EventLogEventId = (EventLogEventId) eventRecord.Id,
                PairId = sleepWakeId
            };

            var wakeEvent = new PairedSystemPowerEvent
            {
                Created = wakeDateTime.ToUniversalTime(),
                Status = SystemPowerStatus.Up,
                EventLogEventId = (EventLogEventId) eventRecord.Id,
                PairId = sleepWakeId
            };

            // Down is added before Up, so the pair keeps its sleep-then-wake order in the list.
            filteredEventRecords.Add(sleepEvent);
            filteredEventRecords.Add(wakeEvent);
        }
        catch (FormatException ex)
        {
            var exception = new AuditException(
                $"Failed to parse sleep DateTime values [Sleep:{normalizedSleepDateTimeString} Wake:{normalizedWakeDateTimeString}] from power-troubleshooter EventLog event",
                ex);

            // The OS date and time culture settings are added to the exception data, since parsing
            // depends on the installed culture.
            var osDateTimeSettingsValues = _osInfo.GetOsDateTimeCultureSettings();
            foreach (var setting in osDateTimeSettingsValues)
            {
                exception.Data.Add(setting.Key, setting.Value);
            }

            _crashReporting.SendException(exception);
        }
        catch (Exception ex)
        {
            // Any other failure is reported without the strings or the culture settings.
            var exception = new AuditException("Failed to parse power-troubleshooter EventLog event", ex);
            _crashReporting.SendException(exception);
        }
    }

    /// <summary>
    /// A DateTime property is used as is. Anything else is turned into text, stripped of non-ASCII
    /// characters and parsed, and the stripped text is handed back through the ref parameter for
    /// error reports.
    /// </summary>
    private DateTime ParseEventLogDateTime(object eventLogDateTime, ref string normalizedDateTimeString)
    {
        DateTime dateTime;
        if (eventLogDateTime is DateTime dateTimeValue)
        {
            dateTime = dateTimeValue;
        }
        else
        {
            normalizedDateTimeString = NormalizeString(eventLogDateTime.ToString());
            dateTime = ParseDateTimeStringUsingInstalledCulture(normalizedDateTimeString);
        }

        return dateTime;
    }

    private static string NormalizeString(string originalString)
    {
        return InvisibleCharacterRegex().Replace(originalString, string.Empty);
    }

    private static DateTime ParseDateTimeStringUsingInstalledCulture(string dateTimeString)
    {
        // InstalledUICulture decides the field order, so text such as 03/04 is read as March 4 or
        // 3 April depending on the machine. AssumeLocal treats text without a zone as local time,
        // which ToUniversalTime later converts.
        return DateTime.Parse(dateTimeString, CultureInfo.InstalledUICulture,
            DateTimeStyles.AssumeLocal);
    }

    /// <summary>
    /// The caller waits for this method to complete before it reads the next record. Property 0
    /// is treated as the time and property 1 as the date.
    /// </summary>
    private async Task HandleEventLogUnexpectedShutdownEvent(AuditEventRecord eventRecord,
        List<SystemPowerEvent> filteredEventRecords)
    {
        try
        {
            if (eventRecord.Properties.Length < MinEventPropertiesCount)
            {
                return;
            }

            var lastBootUpTimeString = eventRecord.Properties[0].Value.ToString();
            var dateString = eventRecord.Properties[1].Value.ToString();
            // Both strings are normalized and then passed to the parser date first, time second.
            var normalizedLastBootUpTimeString = NormalizeString(lastBootUpTimeString);
            var normalizedDateString = NormalizeString(dateString);
            var lastBootUpTimeResult = await _dateTimeParser.Parse(normalizedDateString, normalizedLastBootUpTimeString);
            var unexpectedShutdownPairId = Guid.NewGuid();
            if (lastBootUpTimeResult.Success && lastBootUpTimeResult.DateTime.HasValue)
            {
                // The shutdown time comes from the parsed properties, while the startup is the
                // time the record itself was created.
                var shutDownEvent = new PairedSystemPowerEvent
                {
                    Created = lastBootUpTimeResult.DateTime.Value.ToUniversalTime(),
                    Status = SystemPowerStatus.Down,
                    EventLogEventId = (EventLogEventId) eventRecord.Id,
                    PairId = unexpectedShutdownPairId
                };

                var startupEvent = new PairedSystemPowerEvent
                {
                    Created = eventRecord.TimeCreated.Value.ToUniversalTime(),
                    Status = SystemPowerStatus.Up,
                    EventLogEventId = (EventLogEventId) eventRecord.Id,
                    PairId = unexpectedShutdownPairId
                };

                filteredEventRecords.Add(shutDownEvent);
                filteredEventRecords.Add(startupEvent);
            }
            else
            {
                // An unsuccessful parse only sends an analytics note. No entries are added and no
                // crash report is sent.
                _developerAnalytics.SendDeveloperAnalyticsEvent(
                    $"Failed to parse unexpected shutdown dateTime",
                    Microsoft.Extensions.Logging.LogLevel.Information);
            }
        }
        catch (Exception ex)
        {
            // Exceptions, including a missing creation time, are sent both as an analytics note
            // and as a crash report.
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                    $"Failed to parse unexpected shutdown event",
                    Microsoft.Extensions.Logging.LogLevel.Information);

            var exception = new AuditException("Failed to parse event-log unexpected shutdown EventLog event", ex);
            await _crashReporting.SendException(exception);
        }
    }

    /// <summary>
    /// GeneratedRegex supplies this partial method's body, which is why the class is declared
    /// partial.
    /// </summary>
    [GeneratedRegex(InvisibleCharacterRegexPattern)]
    private static partial Regex InvisibleCharacterRegex();
}
