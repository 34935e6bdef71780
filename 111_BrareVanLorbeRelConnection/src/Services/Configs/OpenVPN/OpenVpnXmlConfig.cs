/*
 * Builds the XML document that the XSLT template transforms. The document has a config root
 * holding the server IP with its IP version, an optional hostname, a list of local OpenVPN
 * settings and a technology identifier for the protocol. All values are fixed at construction, and
 * Read assembles the text line by line in a StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN
{
    internal class OpenVpnXmlConfig
    {
        /// <summary>
        /// An array of one, so the ips element always holds exactly one ip child.
        /// </summary>
        private readonly IPAddress[] _ipAddresses;
        private readonly VpnProtocol _protocol;
        private readonly OpenVpnConfigFlags _flags;
        private readonly string _hostName;
        private readonly int _rxBufferSize;
        private readonly int _txBufferSize;

        /// <summary>
        /// Buffer sizes default to -1, which AddSettings treats as not set.
        /// </summary>
        public OpenVpnXmlConfig(
            string address,
            VpnProtocol vpnProtocol,
            OpenVpnConfigFlags flags,
            string hostName = "",
            int rxBufferSize = -1,
            int txBufferSize = -1)
        {
            // IPAddress.Parse throws FormatException for text that is not an IP address, such as a
            // hostname. That is not a LorbeRelCoreException, so the fallback in Build does not
            // catch it.
            _ipAddresses = new[] { IPAddress.Parse(address) };
            _protocol = vpnProtocol;
            _flags = flags;
            _hostName = hostName;
            _rxBufferSize = rxBufferSize;
            _txBufferSize = txBufferSize;
        }

        public async Task<string> Read()
        {
            var configContent = new StringBuilder();
            configContent.AppendLine("<?xml version=\"1.0\"?>");
            configContent.AppendLine("<config xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">");

            AddIpAddresses(configContent);

            AddHostName(configContent);

            AddSettings(configContent);

            // ParseProtocol throws NotSupportedException for non-OpenVPN protocols. That is not a
            // LorbeRelCoreException, so Build does not fall back on it.
            configContent.AppendLine($"  <technology identifier=\"{ParseProtocol(_protocol)}\" />");
            configContent.AppendLine("</config>");

            // Built synchronously and wrapped in a completed task to match the async Read
            // signature.
            return await Task.FromResult(configContent.ToString());
        }

        private static void WriteTemplated<T>(
            StringBuilder builder,
            string elementName,
            IList<T> elements,
            Func<T, string> elementTransformer)
        {
            // An empty list gives a self-closing element, for example "<local />". Otherwise each
            // item becomes one line produced by elementTransformer, between an opening and a
            // closing tag.
            if (!elements.Any())
            {
                builder.AppendLine($"  <{elementName} />");
                return;
            }

            builder.AppendLine($"  <{elementName}>");

            foreach (var element in elements)
            {
                builder.AppendLine(elementTransformer(element));
            }

            builder.AppendLine($"  </{elementName}>");
        }

        private void AddIpAddresses(StringBuilder builder)
        {
            WriteTemplated(
                builder,
                "ips",
                _ipAddresses,
                ipAddress => $"    <ip address=\"{ipAddress}\" version=\"{ParseAddressFamily(ipAddress.AddressFamily)}\" />");
        }

        private void AddHostName(StringBuilder builder)
        {
            // A null, empty or whitespace-only hostname leaves out the hostname element entirely.
            if (string.IsNullOrWhiteSpace(_hostName))
            {
                return;
            }

            builder.AppendLine($"  <hostname>{_hostName}</hostname>");
        }

        private void AddSettings(StringBuilder builder)
        {
            // Example: rx 65536, tx 0 and no DCO flag give the settings "rcvbuf 65536" and
            // "disable-dco". With DCO, the last entry is dev-node followed by the quoted DCO
            // adapter name.
            var openvpnFlags = new List<string>();
            if (_rxBufferSize > 0)
            {
                openvpnFlags.Add($"rcvbuf {_rxBufferSize}");
            }

            if (_txBufferSize > 0)
            {
                openvpnFlags.Add($"sndbuf {_txBufferSize}");
            }

            // One of these two entries is always added, so the local element is never
            // self-closing.
            openvpnFlags.Add(
                !_flags.HasFlag(OpenVpnConfigFlags.DataChannelOffloadCompatible)
                    ? "disable-dco"
                    : $"dev-node \"{Consts.DcoAdapterName}\"");

            WriteTemplated(
                builder,
                "local",
                openvpnFlags,
               entry => $"    <setting>{entry}</setting>");
        }

        /// <summary>
        /// Supplies the version attribute: IPv4 gives 4 and IPv6 gives 6. Any other family throws
        /// NotSupportedException.
        /// </summary>
        private static int ParseAddressFamily(AddressFamily family) =>
            family switch
            {
                AddressFamily.InterNetwork => 4,
                AddressFamily.InterNetworkV6 => 6,
                _ => throw new NotSupportedException(
                        string.Format(
                            Translations.AddressFamilyNotSupportedInOvpnConfiguration,
                            family)),
            };

        /// <summary>
        /// Only the four OpenVPN protocol variants are accepted, and each maps to a fixed
        /// identifier string.
        /// </summary>
        private static string ParseProtocol(VpnProtocol protocol) =>
            protocol switch
            {
                VpnProtocol.OpenVpnXorTcp => "openvpn_xor_tcp",
                VpnProtocol.OpenVpnXorUdp => "openvpn_xor_udp",
                VpnProtocol.OpenVpnUdp => "openvpn_udp",
                VpnProtocol.OpenVpnTcp => "openvpn_tcp",
                _ => throw new NotSupportedException(
                        string.Format(
                            Translations.ProtocolNotSupportedInOvpnConfiguration,
                            protocol))
            };
    }
}
