/*
 * Runs a connection retry with a caller-supplied strategy, the connect parameters and flags for
 * no-net, new-flow and broken-tunnel starts.
 */
using LorbeRel.Core.Models.UiStates;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IVpnConnectionRetryService
{
    Task RetryConnection(
        IConnectionRetryStrategy retryStrategy,
        UiConnectParameters connectParameters,
        bool fromNoNet,
        bool initializeNewFlow,
        bool fromBrokenTunnel);
}
