using System;
using LorbeRel.Core.Interfaces.NotificationCenter;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;

#nullable enable
public class NotificationCenterPeriodicTaskDurationProvider : INotificationCenterPeriodicTaskDurationProvider
{
    private static bool IsDebugMode()
    {
#if DEBUG
        return true;
#else
        return false;
#endif
    }

    public TimeSpan GetPeriodicTaskDuration()
    {
        return IsDebugMode() ? TimeSpan.FromMinutes(1) : TimeSpan.FromMinutes(5);
    }
}
