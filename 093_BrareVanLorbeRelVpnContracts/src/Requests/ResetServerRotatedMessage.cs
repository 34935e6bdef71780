/*
 * Defines an event with no data, so only its type carries meaning.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

public sealed class ResetServerRotatedMessage : IBaseEvent;
