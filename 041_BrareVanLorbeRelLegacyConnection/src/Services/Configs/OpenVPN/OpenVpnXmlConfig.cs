/*
 * Renders the server details as a small XML document that the OpenVPN XSLT template consumes. The
 * constructor validates the host name and parses the address up front, so Read only formats the
 * output. That output holds an ips list, an optional hostname, a local list of setting lines and a
 * technology identifier. Unsupported protocols or address families throw NotSupportedException
 * during Read, not at construction.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN;

internal class OpenVpnXmlConfig
{
    /// <summary>
    /// 253 characters is the longest textual DNS name, and longer host names fail IsValidHostName.
    /// </summary>
    private const int MaxHostNameLength = 253;

    private readonly IPAddress[] _ipAddresses;
    private readonly VpnProtocol _protocol;
    private readonly OpenVpnConfigFlags _flags;
    private readonly string _hostName;
    private readonly int _rxBufferSize;
    private readonly int _txBufferSize;

    /// <summary>
    /// The default empty host name passes validation and leaves the host name section out of the
    /// output; a buffer size of zero or less is left out of the output.
    /// </summary>
    public OpenVpnXmlConfig(
        string address,
        VpnProtocol vpnProtocol,
        OpenVpnConfigFlags flags,
        string hostName = "",
        int rxBufferSize = -1,
        int txBufferSize = -1)
    {
        // Validation runs before any field is set, so an invalid name throws LorbeRelCoreException
        // and no instance is created. OpenVpnConfig.Build catches that type and tries its fallback
        // chain.
        if (!IsValidHostName(hostName))
        {
            throw new LorbeRelCoreException("Server host name is not valid.");
        }

        // IPAddress.Parse throws FormatException for text that is not an IPv4 or IPv6 literal.
        // That exception is not converted, so it leaves Build without a fallback.
        _ipAddresses = [IPAddress.Parse(address)];
        _protocol = vpnProtocol;
        _flags = flags;
        _hostName = hostName;
        _rxBufferSize = rxBufferSize;
        _txBufferSize = txBufferSize;
    }

    public async Task<string> Read()
    {
        var configContents = new StringBuilder();
        configContents.AppendLine(@"<?xml version=""1.0""?>");
        configContents.AppendLine(
            @"<config xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">"
        );

        AddIpAddresses(configContents);

        AddHostName(configContents);

        AddSettings(configContents);

        configContents.AppendLine($"  <technology identifier=\"{ParseProtocol(_protocol)}\" />");
        configContents.AppendLine(@"</config>");
        return await Task.FromResult(configContents.ToString());
    }

    private static void WriteTemplated<T>(StringBuilder builder, string elementName, IList<T> elements,
        Func<T, string> elementTransformer)
    {
        // An empty list is written as one self-closing element; otherwise each item becomes one
        // line between the opening and closing tags.
        if (elements.Count == 0)
        {
            builder.AppendLine($"  <{elementName} />");
        }
        else
        {
            builder.AppendLine($"  <{elementName}>");

            foreach (var element in elements)
            {
                builder.AppendLine(elementTransformer(element));
            }

            builder.AppendLine($"  </{elementName}>");
        }
    }

    private void AddIpAddresses(StringBuilder builder)
    {
        WriteTemplated(builder, "ips", _ipAddresses, ipAddress =>
            $"    <ip address=\"{ipAddress}\" version=\"{ParseAddressFamily(ipAddress.AddressFamily)}\" />");
    }

    private void AddHostName(StringBuilder builder)
    {
        // A null, empty or whitespace name leaves out the hostname element entirely rather than
        // writing an empty one.
        if (string.IsNullOrWhiteSpace(_hostName))
        {
            return;
        }

        builder.AppendLine($"  <hostname>{_hostName}</hostname>");
    }

    private static bool IsValidHostName(string hostName)
    {
        return string.IsNullOrEmpty(hostName) ||
               (hostName.Length <= MaxHostNameLength &&
               Ascii.IsValid(hostName) &&
               Uri.CheckHostName(hostName) == UriHostNameType.Dns);
    }

    private void AddSettings(StringBuilder builder)
    {
        var settings = new List<string>();

        // Zero or negative sizes, including the -1 defaults, add no rcvbuf or sndbuf line.
        if (_rxBufferSize > 0)
        {
            settings.Add($"rcvbuf {_rxBufferSize}");
        }

        if (_txBufferSize > 0)
        {
            settings.Add($"sndbuf {_txBufferSize}");
        }

        // Exactly one of these two lines is always added, so the local element is never empty. The
        // dev-node value uses the same DCO adapter name that OpenVpnConfig assigns for this flag.
        settings.Add(
            _flags.HasFlag(OpenVpnConfigFlags.DataChannelOffloadCompatible)
                ? $"dev-node \"{(global::LorbeRel.Core.Common.Consts.DcoAdapterName)}\""
                : "disable-dco");

        WriteTemplated(builder, "local", settings, entry => $"    <setting>" + entry + "</setting>");
    }

    /// <summary>
    /// Maps the family to the version number written on each ip element: 4 for InterNetwork, 6 for
    /// InterNetworkV6.
    /// </summary>
    private static int ParseAddressFamily(AddressFamily family)
    {
        if (family == AddressFamily.InterNetwork)
        {
            return 4;
        }

        if (family == AddressFamily.InterNetworkV6)
        {
            return 6;
        }

        throw new NotSupportedException(string.Format(Translations.AddressFamilyNotSupportedInOvpnConfiguration,
            family));
    }

    /// <summary>
    /// Each of the four OpenVPN protocols maps to a fixed identifier. Any other value throws here
    /// during Read, even though the constructor already accepted it.
    /// </summary>
    private static string ParseProtocol(VpnProtocol protocol)
    {
        return protocol switch
        {
            VpnProtocol.OpenVpnTcpObfuscated => "openvpn_xor_tcp",
            VpnProtocol.OpenVpnUdpObfuscated => "openvpn_xor_udp",
            VpnProtocol.OpenVpnUdp => "openvpn_udp",
            VpnProtocol.OpenVpnTcp => "openvpn_tcp",
            _ => throw new NotSupportedException(string.Format(Translations.ProtocolNotSupportedInOvpnConfiguration,
                protocol))
        };
    }
}
