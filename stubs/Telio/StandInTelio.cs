// Stand-in for the vendor's native `telio` library (the tunnel engine behind 071's ITelio seam), for
// hosts where the native library isn't there. It runs the tunnel's state machine: an adapter is
// started with a valid key, an exit node or the meshnet peers from the config given are reported
// "connected" through OnEventAction, and "disconnected" when removed or when the tunnel stops.
// Keys are real X25519 keys (libsodium). No adapter, route or traffic is touched.
// Compiled into BrareVan.LibTelio (071) as a linked file; a caller picks it instead of TelioWrap when
// !OperatingSystem.IsWindows().
using System.Text.Json.Nodes;
using BrareVan.LibTelio.Common;
using BrareVan.LibTelio.Entities;
using BrareVan.LibTelio.Entities.TelioFeatures;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LibTelio;

public sealed class StandInTelio : ITelio
{
    private readonly Dictionary<string, TelioNodeEvent> _nodes = new();
    private string? _privateKey;
    private bool _started;

    public Action<TelioLogLevel, string> OnLogAction { get; set; } = (_, _) => { };
    public Action<TelioNodeEvent> OnEventAction { get; set; } = _ => { };
    public Action<TelioRelayEvent> OnRelayAction { get; set; } = _ => { };
    public Action<TelioErrorEvent> OnErrorAction { get; set; } = _ => { };

    public Result<TelioResult> CreateNewTelio(ConfigProvider featureConfig) => Result<TelioResult>.Ok(Ok);

    public Task<TelioResult> StartAdapter(string privateKey) => Task.FromResult(Start(privateKey));
    public Task<TelioResult> StartNamedAdapter(string privateKey, string adapterName) => Task.FromResult(Start(privateKey));
    public Task<TelioResult> StartNamedFilteredAdapter(string privateKey, string adapterName, List<string> interfaces) => Task.FromResult(Start(privateKey));
    public Task StartCustom(string secretKey, ITelioCustomAdapter adapter) => Task.FromResult(Start(secretKey));

    public Task<TelioResult> ConnectToExitNode(string publicKey, List<string> allowedIps, string endpoint) =>
        Task.FromResult(Started(() => Report(Node(publicKey, "connected", true, publicKey, allowedIps.ToArray(), endpoint, "", "", true, false, []))));

    public Task<TelioResult> ConnectToExitNodePostQuantum(string publicKey, List<string> allowedIps, string endpoint) =>
        ConnectToExitNode(publicKey, allowedIps, endpoint);

    public Task<TelioResult> DisconnectFromExitNode(string currentConnectedPublicKey) =>
        Task.FromResult(Started(() => Remove(n => n.IsExit && n.PublicKey == currentConnectedPublicKey)));

    public Task<TelioResult> DisconnectFromExitNodes() => Task.FromResult(Started(() => Remove(n => n.IsExit)));

    // The meshnet config is the API's JSON: each entry of "peers" becomes a connected node.
    public Task<TelioResult> SetMeshnet(string meshnetConfig) => Task.FromResult(Started(() =>
    {
        JsonArray peers;
        try
        {
            peers = JsonNode.Parse(meshnetConfig)?["peers"]?.AsArray() ?? [];
        }
        catch (Exception exception) when (exception is System.Text.Json.JsonException or InvalidOperationException)
        {
            return new TelioResult(TelioError.BadConfig, exception.Message);
        }

        Remove(n => !n.IsExit);
        foreach (var peer in peers)
        {
            var ips = peer?["ip_addresses"]?.AsArray().Select(ip => (string)ip!).ToArray() ?? [];
            Report(Node((string?)peer?["public_key"] ?? "", "connected", false, (string?)peer?["identifier"] ?? "",
                ips.Select(ip => ip + "/32").ToArray(), "", (string?)peer?["hostname"] ?? "", (string?)peer?["nickname"] ?? "",
                false, (bool?)peer?["allow_incoming_connections"] ?? false, ips, (bool?)peer?["allow_peer_send_files"] ?? false));
        }

        return Ok;
    }));

    public Task<TelioResult> SetMeshnetOff() => Task.FromResult(Started(() => Remove(n => !n.IsExit)));

    public Task<Result<bool>> Stop()
    {
        if (!_started)
            return Task.FromResult(Result<bool>.Error("Telio is not started", ErrorCode.Unknown));
        Remove(_ => true);
        _started = false;
        return Task.FromResult(Result<bool>.Ok(true));
    }

    public async Task Dispose() => await Stop();

    public Task<string> GenerateSecretKey()
    {
        var key = Sodium.SodiumCore.GetRandomBytes(32);
        key[0] &= 248;
        key[31] = (byte)((key[31] & 127) | 64);
        return Task.FromResult(Convert.ToBase64String(key));
    }

    public Task<string> GeneratePublicKey(string privateKey) =>
        Task.FromResult(Convert.ToBase64String(Sodium.ScalarMult.Base(Convert.FromBase64String(privateKey))));

    public Task<TelioResult> SetPrivateKey(string privateKey) =>
        Task.FromResult(Started(() => IsKey(privateKey) ? Keep(privateKey) : new TelioResult(TelioError.InvalidKey)));

    public Task<string> GetPrivateKey() => Task.FromResult(_privateKey ?? "");
    public Task<TelioResult> SetTunnelSrcIp(List<string> srcIps) => Task.FromResult(Started(() => Ok));
    public Task<string> GetDeviceName(string fallbackName) => Task.FromResult(fallbackName);
    public Task<ulong> GetDeviceLuid() => Task.FromResult(0UL);
    public Task<int> GetDeviceIndex() => Task.FromResult(-1);

    public void EnableTpLiteStatsCollection(TpLiteStatsOptions options, ITpLiteStatsCallback callback) { }
    public void DisableTpLiteStatsCollection() { }

    private static TelioResult Ok => new(TelioError.None);

    private static bool IsKey(string key) => Convert.TryFromBase64String(key, new byte[32], out var length) && length == 32;

    private TelioResult Start(string privateKey)
    {
        if (_started)
            return new TelioResult(TelioError.AlreadyStarted);
        if (!IsKey(privateKey))
            return new TelioResult(TelioError.InvalidKey);
        _started = true;
        return Keep(privateKey);
    }

    private TelioResult Keep(string privateKey)
    {
        _privateKey = privateKey;
        return Ok;
    }

    private TelioResult Started(Func<TelioResult> action)
    {
        lock (_nodes)
            return _started ? action() : new TelioResult(TelioError.NotStarted);
    }

    private TelioResult Report(TelioNodeEvent node)
    {
        _nodes[node.PublicKey] = node;
        OnLogAction(TelioLogLevel.Debug, $"Node {node.PublicKey} is {node.State}");
        OnEventAction(node);
        return Ok;
    }

    private TelioResult Remove(Func<TelioNodeEvent, bool> which)
    {
        foreach (var node in _nodes.Values.Where(which).ToList())
        {
            _nodes.Remove(node.PublicKey);
            OnEventAction(node with { State = "disconnected", LinkState = "Down" });
        }

        return Ok;
    }

    private static TelioNodeEvent Node(string publicKey, string state, bool isExit, string identifier, string[] allowedIps,
        string endpoint, string hostname, string nickname, bool isVpn, bool allowIncoming, string[] ipAddresses, bool allowSendFiles = false) =>
        new(publicKey, state, isExit, isVpn, identifier, allowedIps, endpoint, hostname, "Relay", allowIncoming, allowSendFiles, "Up",
            nickname, ipAddresses, null);
}
