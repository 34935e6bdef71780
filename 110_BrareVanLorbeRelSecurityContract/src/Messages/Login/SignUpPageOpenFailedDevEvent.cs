using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Event indicating failure to open account creation page. For DEV mode.
/// </summary>
public record SignUpPageOpenFailedDevEvent : IBaseEvent, INotification;
