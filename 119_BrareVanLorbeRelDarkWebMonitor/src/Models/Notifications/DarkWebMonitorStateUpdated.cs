/*
 * Carries a new DarkWebMonitorState as an in-process event.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;

/// <summary>
/// A null NewState is not rejected here.
/// </summary>
public sealed record DarkWebMonitorStateUpdated(DarkWebMonitorState NewState) : IBaseEvent
{
}
