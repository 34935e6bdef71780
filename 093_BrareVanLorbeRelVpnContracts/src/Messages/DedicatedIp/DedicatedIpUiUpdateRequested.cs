/*
 * Same empty-notification pattern, declared with a block-scoped namespace instead of a file-scoped
 * one.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp
{
    public sealed record DedicatedIpUiUpdateRequested : IBaseEvent, INotification;
}
