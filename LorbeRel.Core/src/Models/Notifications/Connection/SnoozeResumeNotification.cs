namespace LorbeRel.Core.Models.Notifications.Connection;

public class SnoozeResumeNotification : Event
{
    public SnoozeResumeNotification()
    {
    }

    public SnoozeResumeNotification(bool autoPause, TimeSpan pauseInitialDuration)
    {
        AutoPause = autoPause;
        PauseInitialDuration = pauseInitialDuration;
    }

    public bool AutoPause { get; set; }

    public TimeSpan PauseInitialDuration { get; set; }
}
