namespace BrareVan.LorbeRel.Infrastructure.States.Processes.Interfaces;

/// <summary>
/// Told by the process monitor when a watched process has stopped.
/// </summary>
internal interface IProcessAwaiterNotifier
{
    void ProcessIsStopped(int pid, string shortAppName);
}
