using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Meshnet;

/// <summary>A meshnet peer's connection state changed; sent from the service to the app.</summary>
public record MeshnetPeerStatusChanged(VpnState State, string Hostname);
