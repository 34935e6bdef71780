/*
 * Record that wraps a MeshnetState so it can be published as a MediatR notification.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;

namespace BrareVan.LorbeRel.Connection.Common.Meshnet.Events;

public record MeshnetStateEvent(MeshnetState State) : IBaseEvent, INotification;
