using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
///     Finishes logging in. Sent after the user has been verified.
/// </summary>
public record FinishLoginWhenUserAuthenticated : IUiEvent
{
}
