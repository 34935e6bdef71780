using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Event indicating signup page has been successfully opened. For DEV mode.
/// </summary>
public sealed record SignUpPageOpenedDevEvent : IBaseEvent, INotification;
