/*
 * Asks meshnet for its current state, then lets the config provider choose the private key and key
 * type, the server public key and the adapter address from that state. DNS hosts come from the
 * request or, if it lists none, from the default host list mapped to IPv4. Build interpolates
 * these pieces into an Interface and Peer text block.
 */
using BrareVan.LorbeRel.Infrastructure.Dns;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using LorbeRel.Core.Common;
using LorbeRel.ServiceProxy.Meshnet;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.ValsaLia;

/// <summary>
/// Produces the WireGuard-style text profile for ValsaLia.
/// </summary>
internal class ValsaLiaConfig : IVpnConfig
{
    private readonly ValsaLiaConfigProvider _configProvider;
    private readonly IMeshnetManagerTunnelGrpc _meshnetManagerTunnel;

    public ValsaLiaConfig(
        ValsaLiaConfigProvider configProvider,
        IMeshnetManagerTunnelGrpc meshnetManagerTunnel)
    {
        _configProvider = configProvider;
        _meshnetManagerTunnel = meshnetManagerTunnel;
    }

    public string AdapterDescription => Consts.ValsaliaAdapterName;

    public string AdapterName => Consts.ValsaliaAdapterName;

    public VpnTechnology VpnTechnology => VpnTechnology.ValsaLia;

    public async Task<string> Build(ConnectionRequest connection)
    {
        // The state is read once and passed to both GetPrivateKey and GetAdapterAddress, so the
        // key type and the address are chosen from the same snapshot.
        var meshnetState = await _meshnetManagerTunnel.GetMeshnetState();
        var (privateKey, keyType) = await _configProvider.GetPrivateKey(connection, meshnetState);
        var publicKey = _configProvider.GetPublicKey(connection);
        var dnsHosts = GetUpdatedDnsHosts(connection);
        // keyType from GetPrivateKey steers the address choice: only a Meshnet key can receive the
        // device IP.
        var adapterAddress = _configProvider.GetAdapterAddress(meshnetState, keyType);
        // For exit-node connections this is empty, leaving a blank line in the Peer section;
        // otherwise it names the server IP on port 51820.
        var endpoint = connection.ExitNode ? "" : $"Endpoint = {connection.ServerIp}:51820";

        // The verbatim string keeps the source indentation, so every line after the first starts
        // with leading spaces.
        return $@"[Interface]
                PrivateKey = {privateKey}
                Address = {adapterAddress}
                DNS = {dnsHosts}
                KeyType = {keyType}

                [Peer]
                PublicKey = {publicKey}
                AllowedIPs = 0.0.0.0/0
                {endpoint}
                PersistentKeepalive = 25";
    }

    private static string GetUpdatedDnsHosts(ConnectionRequest connection)
    {
        // Example: hosts ["a", "b"] become "a, b"; unlike CalroRioConfig, the defaults below are
        // only returned and are not written back to the request.
        if (connection.DnsHosts.Length != 0)
        {
            return string.Join(", ", connection.DnsHosts);
        }

        string[] defaultDnsHosts = TalbeZoHosts.Addresses.SelectToArray(
            x => System.Net.IPAddress.Parse(x).MapToIPv4().ToString());
        return string.Join(", ", defaultDnsHosts);
    }
}
