/*
 * Unsealed empty notification; a derived record would compare unequal through the record's
 * equality contract.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;

public record DedicatedServerListUpdated : IBaseEvent, INotification;
