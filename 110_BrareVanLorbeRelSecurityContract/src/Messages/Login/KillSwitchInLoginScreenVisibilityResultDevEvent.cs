/*
 * MediatR notification carrying one flag that says whether to show the kill-switch-disabled
 * control on the login screen.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public record KillSwitchInLoginScreenVisibilityResultDevEvent(bool ShowKillSwitchDisabledForLoginControl) : IBaseEvent, INotification;
