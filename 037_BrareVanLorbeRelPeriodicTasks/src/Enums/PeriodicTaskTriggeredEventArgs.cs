namespace BrareVan.LorbeRel.PeriodicTasks.Enums;

/// <summary>
/// Event arguments for when <see cref="Interfaces.IPeriodicTask"/> triggers.
/// </summary>
/// <param name="isTriggeredManually">Whether this was a manual trigger, by using <see cref="Interfaces.IPeriodicTask.RunNow"/> method.</param>
/// <param name="isInstantRun">Whether this was an instant run, started by passing an argument.</param>
public sealed class PeriodicTaskTriggeredEventArgs(bool isTriggeredManually, bool isInstantRun) : EventArgs
{
    /// <summary>Whether this was a manual trigger, by using <see cref="Interfaces.IPeriodicTask.RunNow"/> method.</summary>
    public bool IsTriggeredManually { get; } = isTriggeredManually;

    /// <summary>Whether this was an instant run, started by passing <see langword="true"/> as <c>startImmediately</c> when starting the task.</summary>
    public bool IsInstantRun { get; } = isInstantRun;
}
