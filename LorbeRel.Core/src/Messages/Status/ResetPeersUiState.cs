using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Status;

/// <summary>A connect to a meshnet peer (by its IP, if any) did not start: the peer views drop their connecting state.</summary>
public record ResetPeersUiState(string? PeerIp) : IBaseEvent;
