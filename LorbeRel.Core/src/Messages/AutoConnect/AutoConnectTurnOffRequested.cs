using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.AutoConnect;

/// <summary>Asks for auto-connect to be switched off; Reason says why (for the log).</summary>
public record AutoConnectTurnOffRequested(string Reason) : IBaseEvent;
