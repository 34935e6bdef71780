using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;

public record DarkWebMonitorStateUpdated : IBaseEvent;
