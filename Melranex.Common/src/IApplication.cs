using Flare.Net;
using Melranex.Common.Classes;

namespace Melranex.Common.Interfaces;

/// <summary>
/// A program run by a host: the host calls Main on its thread and Terminate to stop it, and passes
/// the update steps it learns of.
/// </summary>
public interface IApplication
{
    string AppName { get; }

    Version AppVersion { get; }

    event EventHandler<AppReadyEventArgs> AppReady;

    event EventHandler<CheckForUpdatesEventArgs> CheckForUpdates;

    event EventHandler RequestRestart;

    int Main(string[] args);

    int Terminate();

    void UpdateFound(UpdateEventArgs updateEventArgs);

    void UpdateDownloaded(UpdateEventArgs updateEventArgs);

    void NoUpdatesFound();

    void UpdateInstalled();

    void UpdateRequiresReboot();

    void UpdateRequiresAppShutdown(UpdateInfo updateInfo);

    void UpdateCancelled();
}
