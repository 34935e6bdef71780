using BrareVan.BrazeWrapper.Sdk.Configuration;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk;

/// <summary>
/// Abstraction for retrieving configuration information from the host application.
/// </summary>
/// <remarks>
/// Single responsibility: expose configuration and state data required by the SDK. 
/// </remarks>
public interface IBrazeConfigurationProvider
{
    /// <summary>
    /// Supplies the app and build versions that are copied into every request payload.
    /// </summary>
    Task<BrazeEnvironmentInformation> GetHostEnvironmentInformation(CancellationToken ct);
    
    /// <summary>
    /// Persists the SDK configuration returned by the service so it can be reloaded with
    /// GetSdkConfiguration.
    /// </summary>
    Task SaveSdkConfiguration(BrazeSdkConfiguration sdkConfiguration, CancellationToken ct);
    
    Task<BrazeSdkConfiguration> GetSdkConfiguration(CancellationToken ct);
    
    /// <summary>
    /// Save current push state to persistent storage.
    /// </summary>
    Task SavePushListenerState(PushListenerState state, CancellationToken ct);
    
    /// <summary>
    /// Returns the currently persisted push listener state.
    /// </summary>
    Task<PushListenerState> GetPushListenerState(CancellationToken ct);
    
    /// <summary>
    /// Clears the push state to its default value in persistent storage.
    /// </summary>
    Task ClearPushListenerState(CancellationToken ct);

    /// <summary>
    /// Returns the configured session timeout to be used by the SDK.
    /// </summary>
    TimeSpan SessionTimeout { get; }
}
