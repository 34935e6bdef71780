/*
 * Parameterless resolver yielding the current MonitorState, with its inputs held by the
 * implementation.
 */
using BrareVan.LorbeRel.Monitor.Models;

namespace BrareVan.LorbeRel.Monitor.Interfaces;
#nullable enable

internal interface IMonitorStateResolver
{
    MonitorState Resolve();
}
