/*
 * Plain data holders for read events. Properties starts as an empty array and ProviderName as an
 * empty string until a reader or mapper sets them.
 */
using System;

namespace BrareVan.LorbeRel.Audit.EventLog;

public class AuditEventProperty
{
    public object Value { get; set; }
}

public class AuditEventRecord
{
    public int Id { get; set; }

    public DateTime? TimeCreated { get; set; }

    public AuditEventProperty[] Properties { get; set; } = Array.Empty<AuditEventProperty>();

    public string? ProviderName { get; set; } = string.Empty;
}
