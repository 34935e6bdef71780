/*
 * Origin of an audit event: event log, service process or adapter.
 */
namespace BrareVan.LorbeRel.Audit.Models;

public enum EventSource
{
    EventLog,
    ServiceProcess,
    Adapter
}
