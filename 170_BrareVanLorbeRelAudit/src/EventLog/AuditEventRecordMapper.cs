using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;

namespace BrareVan.LorbeRel.Audit.EventLog;

internal static class AuditEventRecordMapper
{
    [GeneratedCode("Riok.Mapperly", "3.6.0.0")]
    public static void Map(EventRecord eventRecord, AuditEventRecord auditEventRecord)
    {
        if (eventRecord.Properties != null)
        {
            auditEventRecord.Properties = MapToAuditEventPropertyArray(eventRecord.Properties);
        }

        if (eventRecord.ProviderName != null)
        {
            auditEventRecord.ProviderName = eventRecord.ProviderName;
        }

        auditEventRecord.Id = eventRecord.Id;
        auditEventRecord.TimeCreated = eventRecord.TimeCreated;
    }

    [GeneratedCode("Riok.Mapperly", "3.6.0.0")]
    private static AuditEventProperty MapToAuditEventProperty(EventProperty source)
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));
        var target = new AuditEventProperty();
        if (source.Value != null)
        {
            target.Value = source.Value;
        }

        return target;
    }

    [GeneratedCode("Riok.Mapperly", "3.6.0.0")]
    private static AuditEventProperty[] MapToAuditEventPropertyArray(ICollection<EventProperty> source)
    {
        var target = new AuditEventProperty[source.Count];
        int i = 0;
        foreach (var item in source)
        {
            target[i] = MapToAuditEventProperty(item);
            i++;
        }

        return target;
    }
}
