/*
 * Empty readonly record struct; all instances compare equal, so the type is the whole signal.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public readonly record struct UiChangeConnectionAttempt : IBaseEvent;
