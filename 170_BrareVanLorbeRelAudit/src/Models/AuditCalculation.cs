/*
 * Holds one computed session span for an AuditTarget. Created and Target are fixed at
 * construction, Updated and SessionDuration can only be changed inside this assembly, and IsFinal
 * is publicly settable and starts false.
 */
using System;

namespace BrareVan.LorbeRel.Audit.Models;

public class AuditCalculation
{
    public DateTime Created { get; }
    public DateTime Updated { get; internal set; }
    public TimeSpan SessionDuration { get; internal set; }
    public AuditTarget Target { get; }
    public bool IsFinal { get; set; }

    public AuditCalculation(DateTime created, DateTime updated, TimeSpan sessionDuration, AuditTarget target)
    {
        Created = created;
        Updated = updated;
        SessionDuration = sessionDuration;
        Target = target;
    }

    public override string ToString()
    {
        return $"{{{Created}, {Updated}, {SessionDuration}, {Target}, {IsFinal}}}";
    }
}
