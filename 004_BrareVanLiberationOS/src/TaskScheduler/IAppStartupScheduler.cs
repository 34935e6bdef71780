namespace BrareVan.Liberation.OS.TaskScheduler;

/// <summary>
/// Starts an application at logon through a named scheduled task, which can later be removed by
/// that name.
/// </summary>
public interface IAppStartupScheduler
{
    /// <summary>
    /// Remove scheduled app task by name
    /// </summary>
    void RemoveAppStartScheduledTask(string taskName);

    /// <summary>
    /// ScheduleAppStartAtLogon
    /// </summary>
    void ScheduleAppStartAtLogon(string appPath, string args, string taskName, string taskDescription);
}
