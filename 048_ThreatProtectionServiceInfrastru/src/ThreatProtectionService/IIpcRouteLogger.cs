namespace ThreatProtectionService;

/// <summary>
/// Logger which pipes in IPC messages to the application's logger.
/// </summary>
public interface IIpcRouteLogger
{
    /// <summary>
    /// Sets up the IPC logging.
    /// </summary>
    void Setup();
}
