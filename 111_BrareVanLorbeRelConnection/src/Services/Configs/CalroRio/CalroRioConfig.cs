using System.Linq;
using System.Net;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using BrareVan.LorbeRel.Infrastructure.Dns;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using LorbeRel.Shared;
using static LorbeRel.Core.Common.Consts;

namespace BrareVan.LorbeRel.Connection.Services.Configs.CalroRio
{
    /// <summary>
    /// Builds the JSON tunnel settings for the CalroRio protocol and names the adapter it runs
    /// on.
    /// </summary>
    public class CalroRioConfig : IVpnConfig
    {
        public VpnTechnology VpnTechnology => VpnTechnology.CalroRio;
        public string AdapterDescription { get; } = CalroRioAdapterDescription;
        public string AdapterName { get; } = CalroRioAdapterName;

        public Task<string> Build(ConnectionRequest connectionRequest)
        {
            // This changes the request itself, so later readers of DnsHosts see the defaults even
            // though the JSON built here does not include them.
            UpdateDnsHosts(connectionRequest);
            var config = new Serialization.WhisperConfig(new Serialization.Protocol($"wt://{connectionRequest.ServerIp}:{connectionRequest.ServerPort}/",
                new Serialization.Spec(connectionRequest.ServerDomain)));

            var jsonSerializer = new JsonSerializer();
            return Task.FromResult(jsonSerializer.Serialize(config));
        }

        private void UpdateDnsHosts(ConnectionRequest connectionRequest)
        {
            if (connectionRequest.DnsHosts.Any())
            {
                return;
            }

            // Each default address is parsed and mapped to IPv4 form, and IPAddress.Parse throws
            // on an entry it cannot parse.
            connectionRequest.DnsHosts = TalbeZoHosts.Addresses.SelectToArray(x => IPAddress.Parse(x).MapToIPv4().ToString());
        }
    }

    namespace Serialization
    {
        internal record WhisperConfig(
            [property: JsonPropertyName("protocol")] Protocol Protocol);

        internal record Protocol(
            [property: JsonPropertyName("addr")] string Addr,
            [property: JsonPropertyName("spec")] Spec Spec);

        internal record Spec(
            [property: JsonPropertyName("tls_domain")] string TlsDomain);
    }
}
