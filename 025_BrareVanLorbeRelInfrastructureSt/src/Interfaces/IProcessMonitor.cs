namespace BrareVan.LorbeRel.Infrastructure.States.Processes.Interfaces;

/// <summary>
/// Long-running service that detects when monitored processes stop.
/// </summary>
internal interface IProcessMonitor
{
    void RegisterNotifier(IProcessAwaiterNotifier notifier);

    /// <summary>
    /// Returns true for the calling process itself, or when the target's pipe is being watched.
    /// </summary>
    bool IsProcessRunning(int targetPid, string shortAppName);

    /// <summary>
    /// Opens this process's own pipe server so that other processes can monitor it.
    /// </summary>
    void RegisterSelf();
}
