using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Messages.Settings;

/// <summary>Where a logout was started from (analytics and the disconnect origin depend on it).</summary>
public enum LogoutOrigin
{
    User,
    UI,
    Manual,
    UserLogout,
    Startup,
    NotificationCenter,
    TokenValidationFailure,
    TokenValidatorLoginError,
    TokenInvalidated,
    AccountDeleted
}

public record LogoutRequested(LogoutOrigin Origin) : IBaseEvent;

public record UserServiceUpdateRequested : IBaseEvent;

public record InternetKillSwitchChanged : IBaseEvent;

public record OpenSettings : IBaseEvent;

public record ConnectionProtocolChanged(ConnectionProtocol ConnectionProtocol) : IBaseEvent;
