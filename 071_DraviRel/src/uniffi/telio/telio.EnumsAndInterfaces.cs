/*
 * Enums and interfaces for the native telio bindings. They cover callback interfaces (events,
 * logs, socket protection, stats), the adapter and feature-builder contracts, the native instance
 * contract, and plain state enums. Every enum member has an explicit integer value. Enums shared
 * with LibTelio keep the same numbers for their shared members: TelioLogLevel matches 0 to 4, and
 * VpnConnectionError matches the first five values of TelioVpnConnectionError.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace uniffi.telio {
/// <summary>
/// Turns the error buffer returned by a native call into an exception of type E.
/// </summary>
internal interface CallStatusErrorHandler<E> where E : Exception {
    E Lift(RustBuffer error_buf);
}

/// <summary>
/// Sources of endpoint candidates: local interfaces, STUN or UPnP.
/// </summary>
internal enum EndpointProvider {
    Local = 0,
    Stun = 1,
    Upnp = 2,
}

internal enum ErrorCode {
    NoError = 0,
    Unknown = 1,
}

/// <summary>
/// Severity levels, most severe first at 0.
/// </summary>
internal enum ErrorLevel {
    Critical = 0,
    Severe = 1,
    Warning = 2,
    Notice = 3,
}

/// <summary>
/// Sequential layout keeps the declared field order, so the struct lines up with a native
/// length-then-pointer pair.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct ForeignBytes
{
    public int length;
    public IntPtr data;
}

/// <summary>
/// Each Enable or Set call returns a FeaturesDefaultsBuilder, so calls can be chained and end with
/// Build.
/// </summary>
internal interface IFeaturesDefaultsBuilder {
    Features Build();
    FeaturesDefaultsBuilder EnableBatterySavingDefaults();
    FeaturesDefaultsBuilder EnableDirect();
    FeaturesDefaultsBuilder EnableDynamicWgNtControl();
    FeaturesDefaultsBuilder EnableErrorNotificationService();
    FeaturesDefaultsBuilder EnableFirewallConnectionReset();
    FeaturesDefaultsBuilder EnableFlushEventsOnStopTimeoutSeconds();
    FeaturesDefaultsBuilder EnableIpv6();
    FeaturesDefaultsBuilder EnableLana(string @eventPath, bool @isProd);
    FeaturesDefaultsBuilder EnableLinkDetection();
    FeaturesDefaultsBuilder EnableMulticast();
    FeaturesDefaultsBuilder EnableNicknames();
    FeaturesDefaultsBuilder EnableNurse();
    FeaturesDefaultsBuilder EnableValidateKeys();
    FeaturesDefaultsBuilder SetInterThreadChannelSize(uint @interThreadChannelSize);
    FeaturesDefaultsBuilder SetMaxInterThreadBatchedPkts(uint @maxInterThreadBatchedPkts);
    FeaturesDefaultsBuilder SetSktBufferSize(uint @sktBufferSize);
}

/// <summary>
/// Native instance operations; unlike LibTelio's ITelio, every method here is synchronous, and all
/// return void except the six getters and queries.
/// </summary>
internal interface ITelio {
    void ConnectToExitNode(string @publicKey, List<string> @allowedIps, string @endpoint);
    /// <summary>
    /// The post-quantum and WithId variants take an extra identifier before the public key.
    /// </summary>
    void ConnectToExitNodePostquantum(string @identifier, string @publicKey, List<string> @allowedIps, string @endpoint);
    void ConnectToExitNodeWithId(string @identifier, string @publicKey, List<string> @allowedIps, string @endpoint);
    void DisableMagicDns();
    void DisableTpLiteStatsCollection();
    void DisconnectFromExitNode(string @publicKey);
    void DisconnectFromExitNodes();
    void EnableMagicDns(List<string> @forwardServers);
    void EnableTpLiteStatsCollection(TpLiteStatsOptions @config, TpLiteStatsCallback @collectStatsCb);
    void GenerateStackPanic();
    void GenerateThreadPanic();
    /// <summary>
    /// WinPlatform.ConvertInterfaceLuidToIndex can turn this LUID into an interface index.
    /// </summary>
    ulong GetAdapterLuid();
    string GetLastError();
    string GetSecretKey();
    List<TelioNode> GetStatusMap();
    bool IsRunning();
    void NotifyNetworkChange(string @networkInfo);
    void NotifySleep();
    void NotifyWakeup();
    string ReceivePing();
    void SetExtIfFilter(List<string> @extIfFilter);
    void SetFwmark(uint @fwmark);
    void SetMeshnet(Config @cfg);
    void SetMeshnetOff();
    void SetSecretKey(string @secretKey);
    void SetTun(int @tun);
    void SetTunnelSrcIp(List<string> @srcIps);
    void Shutdown();
    void ShutdownHard();
    /// <summary>
    /// Start variants follow: plain, named, named with an external-interface filter, with a tun
    /// value, or with a custom adapter.
    /// </summary>
    void Start(string @secretKey, TelioAdapterType @adapter);
    void StartCustom(string @secretKey, TelioCustomAdapter @adapter);
    void StartNamed(string @secretKey, TelioAdapterType @adapter, string @name);
    void StartNamedExtIfFilter(string @secretKey, TelioAdapterType @adapter, string @name, List<string> @extIfFilter);
    void StartWithTun(string @secretKey, TelioAdapterType @adapter, int @tun);
    void Stop();
    void TriggerAnalyticsEvent();
    void TriggerQosCollection();
}

internal enum IpProtocol {
    Udp = 0,
    Tcp = 1,
}

internal enum LinkState {
    Down = 0,
    Up = 1,
}

/// <summary>
/// Unknown is last at 7, so the default value 0 means UdpBlocked, not Unknown.
/// </summary>
internal enum NatType {
    UdpBlocked = 0,
    OpenInternet = 1,
    SymmetricUdpFirewall = 2,
    FullCone = 3,
    RestrictedCone = 4,
    PortRestrictedCone = 5,
    Symmetric = 6,
    Unknown = 7,
}

/// <summary>
/// RelayState below uses the same three values.
/// </summary>
internal enum NodeState {
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
}

internal enum PathType {
    Relay = 0,
    Direct = 1,
}

internal enum RelayState {
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
}

internal enum RttType {
    Ping = 0,
}

internal enum TelioAdapterType {
    NepTun = 0,
    BoringTun = 1,
    LinuxNativeTun = 2,
    WindowsNativeTun = 3,
    Custom = 4,
}

/// <summary>
/// Mirrors the three members of LibTelio's ITelioCustomAdapter inside the binding namespace.
/// </summary>
internal interface TelioCustomAdapter {
    WgResponse SendUapiCmd(WgCmd @cmd);
    void Start();
    void Stop();
}

/// <summary>
/// Callback that receives each event payload.
/// </summary>
internal interface TelioEventCb {
    void Event(Event @payload);
}

internal enum TelioLogLevel {
    Error = 0,
    Warning = 1,
    Info = 2,
    Debug = 3,
    Trace = 4,
}

/// <summary>
/// Receives each log line with its level, numbered like LibTelio's TelioLogLevel.
/// </summary>
internal interface TelioLoggerCb {
    void Log(uniffi.telio.TelioLogLevel @logLevel, string @payload);
}

internal interface TelioProtectCb {
    void Protect(int @socketId);
}

/// <summary>
/// Takes a List of blocked domains, while LibTelio's ITpLiteStatsCallback takes an array, so
/// bridging the two needs a conversion.
/// </summary>
internal interface TpLiteStatsCallback {
    void Collect(List<BlockedDomain> @domains, DnsMetrics @metrics);
}

/// <summary>
/// Only five values; TelioVpnConnectionError matches them at 0 to 4 and adds further reasons.
/// </summary>
internal enum VpnConnectionError {
    Unknown = 0,
    ConnectionLimitReached = 1,
    ServerMaintenance = 2,
    Unauthenticated = 3,
    Superseded = 4,
}
}
