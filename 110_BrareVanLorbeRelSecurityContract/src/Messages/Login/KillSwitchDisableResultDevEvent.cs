/*
 * MediatR notification; WasDisabled is nullable, so handlers must treat null separately from
 * false.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public record KillSwitchDisableResultDevEvent(bool? WasDisabled, bool IsKillSwitchLite) : IBaseEvent, INotification;
