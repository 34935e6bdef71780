/*
 * Marks connection actions as events that carry IntentDetails, as ReconnectIntent does.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Intents;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IConnectionActionIntent : IBaseEvent
{
    IntentDetails Details { get; }
}
