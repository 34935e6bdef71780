using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Login;

public record TokenInvalidated(string? AccessToken = null) : IBaseEvent;
