using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Servers;

/// <summary>
/// The part of a server description needed to connect. PublicKey carries the server's domain
/// name, which connection requests send back as their DomainName.
/// </summary>
public class ServerConnectRelatedInfo
{
    public ServerConnectRelatedInfo()
    {
    }

    public ServerConnectRelatedInfo(
        int id,
        string name,
        string ip,
        string publicKey,
        VpnCredentials[] vpnCredentials,
        Dictionary<VpnProtocol, int?> protocolPortDictionary,
        bool isExitNode,
        bool forceLocalAccessThroughExitNode,
        MeshnetOsType meshnetOsType,
        VpnProtocol currentVpnProtocol,
        bool isUsingPostQuantumEncryption,
        int? serverNumber)
    {
        Id = id;
        Name = name;
        Ip = ip;
        PublicKey = publicKey;
        VpnCredentials = vpnCredentials;
        ProtocolPortDictionary = protocolPortDictionary;
        IsExitNode = isExitNode;
        ForceLocalAccessThroughExitNode = forceLocalAccessThroughExitNode;
        MeshnetOsType = meshnetOsType;
        CurrentVpnProtocol = currentVpnProtocol;
        IsUsingPostQuantumEncryption = isUsingPostQuantumEncryption;
        ServerNumber = serverNumber;
    }

    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string Ip { get; set; } = string.Empty;

    public string PublicKey { get; set; } = string.Empty;

    public VpnCredentials[] VpnCredentials { get; set; } = [];

    public Dictionary<VpnProtocol, int?> ProtocolPortDictionary { get; set; } = new();

    public bool IsExitNode { get; set; }

    public bool ForceLocalAccessThroughExitNode { get; set; }

    public MeshnetOsType MeshnetOsType { get; set; }

    public VpnProtocol CurrentVpnProtocol { get; set; }

    public bool IsUsingPostQuantumEncryption { get; set; }

    public int? ServerNumber { get; set; }
}
