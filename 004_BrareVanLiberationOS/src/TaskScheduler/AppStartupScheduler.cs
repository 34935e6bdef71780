using System.Diagnostics;
using BrareVan.Liberation.OS.Processing;

namespace BrareVan.Liberation.OS.TaskScheduler;

/// <summary>
/// Keeps a Task Scheduler task that starts an app at logon, through schtasks.exe.
/// </summary>
public class AppStartupScheduler : IAppStartupScheduler
{
    public void RemoveAppStartScheduledTask(string taskName)
    {
        new ProcessStarter().Start(new ProcessStartInfo("schtasks.exe", ["/Delete", "/TN", taskName, "/F"]));
    }

    /// <summary>
    /// schtasks has no switch for a description, so taskDescription is not stored.
    /// </summary>
    public void ScheduleAppStartAtLogon(string appPath, string args, string taskName, string taskDescription)
    {
        new ProcessStarter().Start(new ProcessStartInfo("schtasks.exe",
            ["/Create", "/TN", taskName, "/TR", $"\"{appPath}\" {args}".TrimEnd(), "/SC", "ONLOGON", "/RL", "HIGHEST", "/F"]));
    }
}
