#nullable enable
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using LorbeRel.ServiceProxy.NetworkAdapter;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure
{
    /// <summary>
    /// Client for communication directly between worker and grpc NetworkAdapter service.
    /// </summary>
    /// <remarks>
    /// This class handles the connection between Meshnet and ClientService.
    /// The communication is done through the use of IPC (https://en.wikipedia.org/wiki/Inter-process_communication).
    /// It is a wrapper around an internal, pipe-based client.
    /// </remarks>
    internal class NetworkAdaptersClient : INetworkAdaptersClient
    {
        /// <summary>
        /// This caller targets the network adapter service, not the Meshnet tunnel service, despite
        /// the field name.
        /// </summary>
        private readonly IPipeCaller<INetworkAdapterTypeInformationGrpc> _meshnetManagerTunnelGrpc;
        private readonly ILogger<NetworkAdaptersClient> _logger;

        public NetworkAdaptersClient(IPipeDiscovery pipeDiscovery, ILogger<NetworkAdaptersClient> logger)
        {
            _meshnetManagerTunnelGrpc = pipeDiscovery.GetCaller<INetworkAdapterTypeInformationGrpc>();
            _logger = logger;
        }

        /// <summary>
        /// This asks the service for the adapter state and logs it. When the service cannot be
        /// reached, it returns Undetermined rather than throwing.
        /// </summary>
        public async Task<ValsaliaAdapterState> GetValsaliaAdapterState()
        {
            _logger.LogInformation("Getting ValsaLia adapter state");

            var state = await _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.GetValsaliaAdapterState(),
                        ValsaliaAdapterState.None,
                        CancellationToken.None);

            _logger.LogInformation("ValsaLia adapter state: {ValsaliaAdapterState}", state);

            return state;
        }
    }
}
