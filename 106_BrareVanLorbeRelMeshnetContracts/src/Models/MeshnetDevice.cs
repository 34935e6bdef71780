/*
 * Describes one meshnet peer: its identity, addresses, permission flags and online and routing
 * status. The constructors chain from the widest down to the identifier-only one. Identity strings
 * are read-only and default to empty, while the flags stay settable after construction. HasValidIp
 * and GetDeviceDisplayName read these values, and ToString dumps them as JSON.
 */
using System.Net;
using System.Text.Json;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

public class MeshnetDevice
{
    public string Identifier { get; } = string.Empty;

    public string MagicDns { get; } = string.Empty;

    public string DeviceIp { get; } = string.Empty;

    public string Email { get; } = string.Empty;

    public string PublicKey { get; } = string.Empty;

    public MeshnetDevice()
    {
    }

    public MeshnetDevice(string identifier)
    {
        Identifier = identifier;
    }

    /// <summary>
    /// Chains to the identifier constructor first, so Identifier is set before the other fields are
    /// assigned. Email and PublicKey keep their empty defaults.
    /// </summary>
    public MeshnetDevice(string identifier, string magicDns, string nickname, string deviceIp, DeviceType deviceType) : this(identifier)
    {
        MagicDns = magicDns;
        Nickname = nickname;
        DeviceIp = deviceIp;
        DeviceType = deviceType;
    }

    /// <summary>
    /// Chains through the five-argument constructor, so identifier, MagicDns, nickname, IP and
    /// device type are assigned there before the remaining fields below.
    /// </summary>
    public MeshnetDevice(string magicDns,
                         string nickname,
                         string deviceIp,
                         string email,
                         DeviceType deviceType,
                         bool allowIncomingConnections,
                         bool allowOutgoingConnections,
                         bool peerAllowsTrafficRouting,
                         bool allowPeerTrafficRouting,
                         bool isTrafficRoutingSupported,
                         string publicKey,
                         string identifier,
                         bool isLocal,
                         bool peerAllowsLocalNetworkAccess,
                         bool allowPeerLocalNetworkAccess,
                         bool peerAllowsSendFiles,
                         bool allowPeerSendFiles,
                         bool alwaysAcceptFiles,
                         bool? isRouting,
                         bool? isOnline,
                         bool? isRoutingTrafficTrough) : this(identifier, magicDns, nickname, deviceIp, deviceType)
    {
        Email = email;
        AllowIncomingConnections = allowIncomingConnections;
        AllowOutgoingConnections = allowOutgoingConnections;
        PeerAllowsTrafficRouting = peerAllowsTrafficRouting;
        AllowPeerTrafficRouting = allowPeerTrafficRouting;
        IsTrafficRoutingSupported = isTrafficRoutingSupported;
        PublicKey = publicKey;
        IsLocal = isLocal;
        PeerAllowsLocalNetworkAccess = peerAllowsLocalNetworkAccess;
        AllowPeerLocalNetworkAccess = allowPeerLocalNetworkAccess;
        IsLocalNetworkAccessSupported = isTrafficRoutingSupported;
        PeerAllowsSendFiles = peerAllowsSendFiles;
        AllowPeerSendFiles = allowPeerSendFiles;
        AlwaysAcceptFiles = alwaysAcceptFiles;
        // IsRouting keeps null to mean unknown. The two lines after it turn a null into false, so
        // those properties cannot show unknown.
        IsRouting = isRouting;
        IsOnline = isOnline ?? false;
        IsRoutingTrafficTrough = isRoutingTrafficTrough ?? false;
    }

    /// <summary>
    /// DeviceType is get-only and set only by constructors. The parameterless and identifier-only
    /// constructors leave it at the enum's default value.
    /// </summary>
    public DeviceType DeviceType { get; }

    public bool AllowIncomingConnections { get; set; }

    public bool AllowOutgoingConnections { get; set; }

    public bool PeerAllowsTrafficRouting { get; set; }

    public bool AllowPeerTrafficRouting { get; set; }

    public bool IsTrafficRoutingSupported { get; set; }

    public bool PeerAllowsSendFiles { get; set; }

    public bool AllowPeerSendFiles { get; set; }

    public bool PeerAllowsLocalNetworkAccess { get; set; }

    public bool AllowPeerLocalNetworkAccess { get; set; }

    public bool IsLocalNetworkAccessSupported { get; set; }

    public bool IsLocal { get; set; }

    public bool IsOnline { get; set; }

    public bool IsRoutingTrafficTrough { get; set; }

    /// <summary>
    /// ConnectingToPeer is not set by any constructor, so it stays false until a caller assigns it.
    /// </summary>
    public bool ConnectingToPeer { get; set; }

    public bool AlwaysAcceptFiles { get; set; }

    public bool? IsRouting { get; set; }

    public string? Nickname { get; set; }

    /// <summary>
    /// Reports whether DeviceIp parses as an IPv4 or IPv6 address. The default empty DeviceIp gives
    /// false.
    /// </summary>
    public bool HasValidIp()
    {
        return IPAddress.TryParse(DeviceIp, out _);
    }

    /// <summary>
    /// Serializes the object's public properties, get-only ones included, to JSON with
    /// System.Text.Json's default names.
    /// </summary>
    public override string ToString() => JsonSerializer.Serialize(this);

    /// <summary>
    /// Falls back to MagicDns when Nickname is null or empty. For example, Nickname "" with
    /// MagicDns "pc.mesh" gives "pc.mesh".
    /// </summary>
    public string GetDeviceDisplayName()
    {
        return string.IsNullOrEmpty(Nickname) ? MagicDns : Nickname;
    }
}
