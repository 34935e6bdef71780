/*
 * Member-less MediatR notification record; handlers react to its type, not to any data.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;

public sealed record DedicatedIpSelectLocationButtonClicked : IBaseEvent, INotification;
