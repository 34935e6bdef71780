/*
 * The property is declared explicitly, which replaces the synthesized init accessor, so
 * LoginAction can only be set through the constructor.
 */
using LorbeRel.Core.Models.Notifications.Login;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public record ExchangeTokenSetError(LoginAction LoginAction) : TimestampedAuthEvent
{
    public LoginAction LoginAction { get; } = LoginAction;
}
