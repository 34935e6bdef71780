using BrareVan.BrazeWrapper.Sdk;
using Microsoft.Extensions.Configuration;

namespace BrareVan.LorbeRel.BrazeNotifications.SdkImplementations;

/// <summary>
/// Starts the Braze session for a user with the SDK key and endpoint from the "Braze" settings, and subscribes to pushes.
/// </summary>
internal sealed class BrazeService(IBrazeSdkService sdkService, IConfiguration configuration) : IBrazeService
{
    public async Task Initialize(string externalUserId, CancellationToken token)
    {
        await sdkService.InitializeSession(configuration["Braze:ApiKey"]!, new Uri(configuration["Braze:SdkBaseUri"]!), externalUserId, token);
        await sdkService.SubscribeToPushNotifications(token);
    }

    public Task Terminate(CancellationToken token) => sdkService.TerminateSession(token);

    public Task Unsubscribe(CancellationToken token) => sdkService.UnsubscribeFromPushNotifications(token);
}
