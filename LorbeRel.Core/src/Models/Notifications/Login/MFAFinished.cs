using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Login;

public record MFAFinished : IBaseEvent
{
    public DateTime TimeStamp { get; } = DateTime.UtcNow;
}
