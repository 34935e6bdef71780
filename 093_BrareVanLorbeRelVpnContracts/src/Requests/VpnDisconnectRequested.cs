/*
 * An event that carries a DisconnectOrigin, set once by the primary constructor and exposed
 * read-only.
 */
using LorbeRel.Core.Models.UiStates;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

public sealed class VpnDisconnectRequested(DisconnectOrigin origin) : IBaseEvent
{
    public DisconnectOrigin Origin { get; } = origin;
}
