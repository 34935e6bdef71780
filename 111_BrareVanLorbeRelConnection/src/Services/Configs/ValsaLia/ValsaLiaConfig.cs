using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using BrareVan.LorbeRel.Infrastructure.Dns;
using LorbeRel.ServiceProxy.Meshnet;
using LorbeRel.Shared;
using static LorbeRel.Core.Common.Consts;

namespace BrareVan.LorbeRel.Connection.Services.Configs.ValsaLia;

/// <summary>
/// Builds a WireGuard-style INI config for ValsaLia, choosing either the mesh or the VPN key based
/// on the current mesh state.
/// </summary>
internal class ValsaLiaConfig : IVpnConfig
{
    private readonly ValsaLiaConfigProvider _configProvider;
    private readonly IMeshnetManagerTunnelGrpc _meshnetManagerTunnel;

    public string AdapterDescription => ValsaliaAdapterName;
    public string AdapterName => ValsaliaAdapterName;
    public VpnTechnology VpnTechnology => VpnTechnology.ValsaLia;

    public ValsaLiaConfig(
        ValsaLiaConfigProvider configProvider,
        IMeshnetManagerTunnelGrpc meshnetManagerTunnel)
    {
        _configProvider = configProvider;
        _meshnetManagerTunnel = meshnetManagerTunnel;
    }

    public async Task<string> Build(ConnectionRequest connection)
    {
        // The mesh state is read once and passed to both the key choice and the address choice, so
        // the two stay consistent with each other.
        var meshnetState = await _meshnetManagerTunnel.GetMeshnetState();
        var (privateKey, keyType) = await _configProvider.GetPrivateKey(connection, meshnetState);
        string publicKey = _configProvider.GetPublicKey(connection);
        var dnsHostsString = GetUpdatedDnsHosts(connection);
        var adapterAddress = _configProvider.GetAdapterAddress(meshnetState, keyType);
        // Exit-node connections leave out the Endpoint line. Otherwise the peer is always reached
        // on port 51820.
        var endpointConfiguration = connection.ExitNode ? string.Empty : $"Endpoint = {connection.ServerIp}:51820";
        // The verbatim string keeps the leading indentation on every line, so the config parser
        // has to accept whitespace before each key.
        var config =
        $@"[Interface]
                PrivateKey = {privateKey}
                Address = {adapterAddress}
                DNS = {dnsHostsString}
                KeyType = {keyType}

                [Peer]
                PublicKey = {publicKey}
                AllowedIPs = 0.0.0.0/0
                {endpointConfiguration}
                PersistentKeepalive = 25";

        return config;
    }

    /// <summary>
    /// Returns the hosts as a comma-separated list, for example "a, b". Unlike the CalroRio
    /// path, it does not write the defaults back onto the request.
    /// </summary>
    private static string GetUpdatedDnsHosts(ConnectionRequest connection)
    {
        if (connection.DnsHosts.Any())
        {
            return string.Join(", ", connection.DnsHosts);
        }

        var dnsHosts =
            TalbeZoHosts.Addresses.SelectToArray(x => System.Net.IPAddress.Parse(x).MapToIPv4().ToString());
        return string.Join(", ", dnsHosts);
    }
}
