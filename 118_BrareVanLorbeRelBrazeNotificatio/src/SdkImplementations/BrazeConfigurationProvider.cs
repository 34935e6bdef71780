using System.IO;
using System.Text.Json;
using BrareVan.BrazeWrapper.Sdk;
using BrareVan.BrazeWrapper.Sdk.Configuration;
using BrareVan.BrazeWrapper.Sdk.Models;
using BrareVan.Liberation.Configuration;

namespace BrareVan.LorbeRel.BrazeNotifications.SdkImplementations;

/// <summary>
/// Gives the SDK this host's environment, and keeps its configuration and push state between runs.
/// </summary>
internal sealed class BrazeConfigurationProvider(IEnvironmentInformationProvider environmentInformationProvider, IBrazePushSubscriptionStore pushSubscriptionStore)
    : IBrazeConfigurationProvider
{
    private static string FilePath => Path.Combine(ApplicationPaths.LocalAppData, "braze_sdk.json");

    public TimeSpan SessionTimeout { get; } = TimeSpan.FromMinutes(30);

    public Task<BrazeEnvironmentInformation> GetHostEnvironmentInformation(CancellationToken ct) =>
        Task.FromResult(environmentInformationProvider.GetEnvironmentInformation());

    public async Task SaveSdkConfiguration(BrazeSdkConfiguration sdkConfiguration, CancellationToken ct)
    {
        Directory.CreateDirectory(ApplicationPaths.LocalAppData);
        await File.WriteAllTextAsync(FilePath, JsonSerializer.Serialize(sdkConfiguration), ct);
    }

    public async Task<BrazeSdkConfiguration> GetSdkConfiguration(CancellationToken ct) =>
        File.Exists(FilePath) ? JsonSerializer.Deserialize<BrazeSdkConfiguration>(await File.ReadAllTextAsync(FilePath, ct))! : null!;

    public Task SavePushListenerState(PushListenerState state, CancellationToken ct)
    {
        pushSubscriptionStore.Save(state);
        return Task.CompletedTask;
    }

    public Task<PushListenerState> GetPushListenerState(CancellationToken ct) => Task.FromResult(pushSubscriptionStore.Get()!);

    public Task ClearPushListenerState(CancellationToken ct)
    {
        pushSubscriptionStore.Clear();
        return Task.CompletedTask;
    }
}
