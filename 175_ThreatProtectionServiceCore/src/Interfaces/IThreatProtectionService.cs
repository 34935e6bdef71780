namespace ThreatProtectionService.Core.Interfaces;

/// <summary>
/// One protection feature of the service, as FeaturesControl drives it.
/// </summary>
public interface IThreatProtectionService
{
    bool IsStarted { get; }

    Task Initialize();
    Task Stop();
    Task Shutdown();
}

/// <summary>
/// Drives every IThreatProtectionService together.
/// </summary>
public interface IFeaturesControl
{
    Task Initialize(CancellationToken ct);
    bool IsRunning();
    Task Stop();
    Task Shutdown();
}

/// <summary>
/// Whether the app has delivered the settings the service runs with.
/// </summary>
public interface ISettingsReadiness
{
    bool IsReady { get; }

    Task WhenReady(TimeSpan timeout, CancellationToken ct);
}
