using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Models.NotificationCenter;

/// <summary>
/// A notice received for the signed-in user on a notification-center topic.
/// </summary>
public class NotificationCenterMessageReceivedArgs(string topic, NotificationCenterPayload payload) : EventArgs
{
    public string Topic { get; } = topic;

    public NotificationCenterPayload Payload { get; } = payload;
}
