/*
 * Chooses which ConnectionRetryStrategy value applies to a given set of UI connect parameters.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.UiStates;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IRetryConnectionStrategyPicker
{
    Task<ConnectionRetryStrategy> GetRetryStrategy(UiConnectParameters connectParameters);
}
