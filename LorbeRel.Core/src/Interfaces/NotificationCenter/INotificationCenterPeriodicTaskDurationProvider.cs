namespace LorbeRel.Core.Interfaces.NotificationCenter;

public interface INotificationCenterPeriodicTaskDurationProvider
{
    TimeSpan GetPeriodicTaskDuration();
}
