using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Dns;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.CalroRio.Serialization;
using LorbeRel.Core.Common;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.CalroRio;

public class CalroRioConfig : IVpnConfig
{
    private const string WebTransportScheme = "quic://";
    private const string WebTunnelScheme = "wt://";

    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    public CalroRioConfig(IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig)
    {
        _connectionFeatureConfig = connectionFeatureConfig;
        AdapterDescription = Consts.CalroRioAdapterDescription;
        AdapterName = Consts.CalroRioAdapterName;
    }

    public string AdapterDescription { get; }

    public string AdapterName { get; }

    public VpnTechnology VpnTechnology => VpnTechnology.CalroRio;

    public Task<string> Build(ConnectionRequest connectionRequest)
    {
        // This writes to the request's DnsHosts, so the caller sees any defaults after Build
        // returns.
        UpdateDnsHosts(connectionRequest);

        string webTransport = connectionRequest.VpnProtocol == VpnProtocol.WebTransport
            ? WebTransportScheme
            : WebTunnelScheme;
        string serverAddr = $"{webTransport}{connectionRequest.ServerIp}:{connectionRequest.ServerPort}/";
        var config = new WhisperConfig(new Protocol(serverAddr,
            new Spec(connectionRequest.ServerDomain, _connectionFeatureConfig.CurrentValue.CalroRioEchEnabled)));
        return Task.FromResult(new JsonSerializer().Serialize(config));
    }

    internal static bool IsWebTransport(string address)
    {
        return address.StartsWith(WebTransportScheme, StringComparison.OrdinalIgnoreCase);
    }

    private static void UpdateDnsHosts(ConnectionRequest connectionRequest)
    {
        // Only an empty array is replaced: when DnsHosts is null the comparison is false and the
        // value stays null.
        if (connectionRequest.DnsHosts?.Length == 0)
        {
            // Each default host is parsed and mapped to IPv4 form, so an IPv4-mapped IPv6 address
            // becomes plain dotted IPv4.
            connectionRequest.DnsHosts = TalbeZoHosts.Addresses.SelectToArray(
                x => System.Net.IPAddress.Parse(x).MapToIPv4().ToString());
        }
    }
}
