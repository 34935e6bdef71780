/*
 * Empty record that can be published as a MediatR notification; equality compares by type only.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public sealed record LoginPageOpenFailedDevEvent : IBaseEvent, INotification;
