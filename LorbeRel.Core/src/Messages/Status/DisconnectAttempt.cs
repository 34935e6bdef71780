using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Status;

/// <summary>The user asked to disconnect; sent before the disconnect runs.</summary>
public record DisconnectAttempt : IBaseEvent;
