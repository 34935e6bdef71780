/*
 * Empty event; sending this type is the whole request.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

public sealed class AbortPauseRequested : IEvent
{
}
