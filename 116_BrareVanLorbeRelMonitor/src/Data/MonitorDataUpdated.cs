/*
 * Event carrying the new monitor snapshot after the manager's state changes.
 */
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Monitor.Data;

public sealed record MonitorDataUpdated(MonitorData NewData) : IBaseEvent;
