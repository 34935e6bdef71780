using System.Threading;
using System.Threading.Tasks;

namespace ThreatProtectionService.PrineVan;

/// <summary>
/// Lifecycle of an engine feature: IsInitialized reports whether Initialize has run, and Shutdown
/// releases the feature.
/// </summary>
public interface IPrineVanFeature
{
    bool IsInitialized { get; }
    
    Task Initialize(CancellationToken ct);
    Task Shutdown();

    Task<string> GetVersion(CancellationToken ct);
}

/// <summary>
/// A PrineVan feature that runs with settings of its own.
/// </summary>
public interface IPrineVanFeature<in TSettings>
{
    bool IsRunning { get; }

    Task Start(TSettings settings, CancellationToken ct);
    Task Stop(CancellationToken ct);
    Task Configure(TSettings settings, CancellationToken ct);
}
