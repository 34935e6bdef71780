/*
 * Reads records from the Windows System event log, or from an event log file when a path is given,
 * newest first, and turns each into an AuditEventRecord. The constructor builds the query and
 * reader once, and each ReadEvent call advances that shared reader by one record. Events whose
 * EventLogEventId member carries EventRecordPropertiesMandatoryAttribute are mapped with their
 * properties; the others get only id, creation time and provider. Read or mapping failures go to
 * crash reporting and yield null. After Dispose, ReadEvent returns null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Audit.Exceptions;
using BrareVan.LorbeRel.Audit.Models;

namespace BrareVan.LorbeRel.Audit.EventLog;

internal static class AttributeExtensions
{
    /// <summary>
    /// Finds the enum member by its ToString name, so a value with no named member (such as an
    /// undefined number) makes First throw; returns null when the member lacks the attribute.
    /// </summary>
    internal static T GetAttribute<T>(this Enum value) where T : Attribute =>
        value.GetType()
            .GetMember(value.ToString())
            .First()
            .GetCustomAttributes(false)
            .OfType<T>()
            .FirstOrDefault();
}

internal class AuditEventLogReader : IEventLogReader
{
    private const string SystemEventLogSourceName = "System";

    private readonly ICrashReporting _crashReporting;
    private readonly DateTime _oldestEventTime;
    private readonly int[] _mandatoryPropertyListEventIds;

    private EventLogReader? _logReader;

    public AuditEventLogReader(DateTime oldestEventTime, ICrashReporting crashReporting)
        : this(eventsFilePath: null, oldestEventTime, crashReporting)
    {
    }

    public AuditEventLogReader(string? eventsFilePath, DateTime oldestEventTime, ICrashReporting crashReporting)
    {
        _oldestEventTime = oldestEventTime;
        _crashReporting = crashReporting;
        // The reflection scan runs once per reader, so the per-event check in
        // ShouldMapPropertiesField is only a lookup in this array.
        _mandatoryPropertyListEventIds = GetEventIdsForPropertyMapping();

        var query = CreateQuery(eventsFilePath);
        _logReader = new EventLogReader(query);
    }

    private static int[] GetEventIdsForPropertyMapping()
    {
        var eventIds = Enum.GetValues(typeof(EventLogEventId));

        var mandatoryPropertyListEvents = new List<int>(eventIds.Length);

        foreach (var eventId in eventIds.Cast<EventLogEventId>())
        {
            if (eventId.GetAttribute<EventRecordPropertiesMandatoryAttribute>() != null)
            {
                mandatoryPropertyListEvents.Add((int)eventId);
            }
        }

        return mandatoryPropertyListEvents.ToArray();
    }

    public AuditEventRecord? ReadEvent()
    {
        var eventRecord = _logReader?.ReadEvent();

        try
        {
            // Because the query runs newest first, the first record older than _oldestEventTime
            // ends the wanted window. Null here also covers the end of the log, a record with no
            // timestamp and a disposed reader, and callers cannot tell these cases apart.
            if (eventRecord?.TimeCreated is null || eventRecord.TimeCreated < _oldestEventTime)
            {
                return null;
            }

            var auditEventRecord = new AuditEventRecord();

            if (ShouldMapPropertiesField(eventRecord))
            {
                AuditEventRecordMapper.Map(eventRecord, auditEventRecord);
            }
            else
            {
                auditEventRecord.Id = eventRecord.Id;
                auditEventRecord.TimeCreated = eventRecord.TimeCreated;
                auditEventRecord.ProviderName = eventRecord.ProviderName;
            }

            return auditEventRecord;
        }
        catch (Exception ex)
        {
            // The record's XML is attached for diagnosis, or an empty string when no record was
            // read.
            _crashReporting.SendException(new AuditException("Could not read event. Event in Xml.", ex, new Dictionary<string, object>
            {
                { "Audit event record", eventRecord?.ToXml() ?? string.Empty }
            }));

            return null;
        }
    }

    private bool ShouldMapPropertiesField(EventRecord record)
    {
        return _mandatoryPropertyListEventIds.ContainsInArray(record.Id);
    }

    private static EventLogQuery CreateQuery(string? eventsFilePath)
    {
        // An empty or whitespace-only path falls back to the System log by name.
        var query = !string.IsNullOrWhiteSpace(eventsFilePath)
            ? new EventLogQuery(eventsFilePath, PathType.FilePath)
            : new EventLogQuery(SystemEventLogSourceName, PathType.LogName);

        // Newest records come first, which is what lets ReadEvent stop at the first record older
        // than the cutoff.
        query.ReverseDirection = true;

        return query;
    }

    public void Dispose()
    {
        _logReader?.Dispose();
        // Clearing the field makes later ReadEvent calls return null instead of using a disposed
        // reader, and makes a second Dispose do nothing.
        _logReader = null;
    }
}
