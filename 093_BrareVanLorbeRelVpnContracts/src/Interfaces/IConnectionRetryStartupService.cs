/*
 * Starts a connection retry with the same flags as IVpnConnectionRetryService, but without the
 * caller passing a strategy.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IConnectionRetryStartupService
{
    Task RetryConnection(
        UiConnectParameters connectParameters,
        bool fromNoNet,
        bool initializeNewFlow,
        bool fromBrokenTunnel);
}
