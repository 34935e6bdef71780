using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// This event is used to signal that application started successfully with user being logged out.
/// </summary>
public sealed class ApplicationSuccessfulyStartedWithUserLoggedOut : IEvent
{
}
