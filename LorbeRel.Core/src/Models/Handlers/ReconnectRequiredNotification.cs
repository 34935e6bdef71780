using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Handlers;

/// <summary> Published when the connected server became unavailable and the user should reconnect. </summary>
public record ReconnectRequiredNotification : IBaseEvent;
