/*
 * Collects CalroRio settings as strings and simple values and turns them into a
 * CalroRioProviderConfiguration. Build parses the interface address, swaps in the default DNS
 * hosts when none are given, and builds the state handler map from the state configurator. It also
 * writes the transport, server, port, TLS domain and ECH flag into a JSON config string. The
 * transport enum is mapped to the scheme name the server expects, and its alias members resolve to
 * the same value.
 */
using System;
using System.Net;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Common;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;
using LorbeRel.Shared;
using static System.String;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Configuration;

public interface ICalroRioProviderConfigurationBuilder : IConnectionProviderConfigurationBuilder
{
    string InterfaceAddress { get; set; }
    string AdapterName { get; set; }
    string Domain { get; set; }
    bool IsEncryptedClientHelloEnabled { get; set; }
    CalroRioTransportProtocol Transport { get; set; }
    int Port { get; set; }
}

/// <summary>
/// UDP and Quic share WebTransport's value, so all three compare equal and map to the same scheme.
/// </summary>
public enum CalroRioTransportProtocol
{
    WebTunnel,
    WebTransport,
    // the name BrareVan.LorbeRel.Connection's flow uses for the QUIC (UDP) transport
    UDP = WebTransport,
    // the name BrareVan.LorbeRel.LegacyConnection's manager uses for it
    Quic = WebTransport
}

internal class CalroRioProviderConfigurationBuilder
    : BaseConnectionProviderConfigurationBuilder<CalroRioState>, ICalroRioProviderConfigurationBuilder
{
    public string InterfaceAddress { get; set; } = CalroRioConsts.InterfaceIp;
    public string AdapterName { get; set; } = CalroRioConsts.AdapterName;
    public string Domain { get; set; } = Empty;
    public int Port { get; set; } = CalroRioConsts.DefaultPort;
    public bool IsEncryptedClientHelloEnabled { get; set; }
    /// <summary>
    /// If left unset, Transport is WebTunnel, the enum's zero value.
    /// </summary>
    public CalroRioTransportProtocol Transport { get; set; }

    /// <summary>
    /// IPAddress.Parse throws FormatException when InterfaceAddress is malformed, and a null or
    /// empty DnsHosts falls back to the parsed defaults.
    /// </summary>
    public override IConnectionProviderConfiguration Build() => new CalroRioProviderConfiguration()
    {
        Id = Id,
        Name = Name,
        DnsHosts = DnsHosts?.Length > 0
            ? DnsHosts
            : Array.ConvertAll(CalroRioConsts.DefaultDnsHosts, IPAddress.Parse),
        Config = BuildConfigurationJson(),
        AdapterName = AdapterName,
        InterfaceAddress = IPAddress.Parse(InterfaceAddress),
        RegisteredStateHandlers = StateConfigurator.Build()
    };

    /// <summary>
    /// Any other value, such as a transport cast from 5, throws ArgumentOutOfRangeException, and
    /// Build passes that exception on.
    /// </summary>
    private static string MapToServerProtocolName(CalroRioTransportProtocol transportProtocol) => transportProtocol switch
    {
        CalroRioTransportProtocol.WebTunnel => "wt",
        CalroRioTransportProtocol.WebTransport => "quic",
        _ => throw new ArgumentOutOfRangeException(nameof(transportProtocol))
    };

    private string BuildConfigurationJson() =>
        $$"""
          {
            "protocol": {
              "addr": "{{MapToServerProtocolName(Transport)}}://{{Server}}:{{Port}}",
              "spec": {
                "tls_domain": "{{Domain}}",
                "enable_ech": {{IsEncryptedClientHelloEnabled.SafeToLowercaseString()}}
              }
            }
          }
          """;
}
