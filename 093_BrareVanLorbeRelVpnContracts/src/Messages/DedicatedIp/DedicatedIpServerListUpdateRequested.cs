/*
 * Empty event record published through MediatR; it carries no payload to read.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;

public sealed record DedicatedIpServerListUpdateRequested : IBaseEvent, INotification;
