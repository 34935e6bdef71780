/*
 * Empty MediatR notification; all instances compare equal, so only its type matters.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;

public sealed record DedicatedIpBuyButtonClicked : IBaseEvent, INotification;
