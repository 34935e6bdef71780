/*
 * Empty MediatR notification and event signalling that the application started with the user
 * logged out.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public sealed class ApplicationSuccessfulyStartedWithUserLoggedOut : INotification, IEvent
{
}
