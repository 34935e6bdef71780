using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.UiStates;

/// <summary>
/// What the UI asked to connect to and how; Clone gives a shallow copy that a reconnect can change.
/// </summary>
public class UiConnectParameters : ICloneable
{
    public VpnServerQuery Query { get; set; } = new();

    public ConnectionType? ConnectionType { get; set; }

    public ServerDescription? DirectServerToConnect { get; set; }

    public ConnectAnalyticsData? AnalyticsData { get; set; }

    public bool Retry { get; set; }

    public int RetryCycle { get; set; }

    public bool InitiateNewFlow { get; set; }

    public bool FromPause { get; set; }

    public bool FromNoNet { get; set; }

    public bool FromBrokenTunnel { get; set; }

    public bool IsNetworkReset { get; set; }

    public int? ProtocolServerCount { get; set; }

    public bool IsMeshnetPeerConnection() =>
        ConnectionType is UiStates.ConnectionType.PeerDevice or UiStates.ConnectionType.TrafficRouting or UiStates.ConnectionType.Meshnet;

    public object Clone() => MemberwiseClone();
}
