/*
 * Empty event class; its type alone signals the reset.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

public sealed class ResetServerRotatedAndConnectionCountMessage : IBaseEvent
{
}
