/*
 * Contract for resetting and applying protocol and retry-strategy state, with optional forcing
 * flags, and for confirming a switch to the automatic protocol.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IRetrySettingsManager
{
    Task ResetProtocolAndRetryStrategyState(bool force = false);

    Task HandleRetryProtocol(UiConnectParameters connectionParameters);

    Task ResetProtocol(bool forceReset = false);

    Task<bool> ChangeToAutoProtocolConfirmed();
}
