/*
 * Adds the subscription topic sp-off when split tunneling is disabled, and no topic when it is
 * enabled. If reading the setting throws, the error is logged and no topic is returned, so
 * subscription continues without this tag.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

public class SplitTunnelingTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly ILogger _log;
    private readonly ISplitTunnelingConfigFacade _splitTunnelingConfig;

    public SplitTunnelingTagProvider(ISplitTunnelingConfigFacade splitTunnelingConfig, ILogger<SplitTunnelingTagProvider> log)
    {
        _log = log;
        _splitTunnelingConfig = splitTunnelingConfig;
    }

    public async Task<string[]> GetTopics()
    {
        try
        {
            // await binds tighter than ?:, so the awaited flag is what picks the result.
            return await _splitTunnelingConfig.GetIsEnabled() ? Array.Empty<string>() : ["sp-off"];
        }
        catch (Exception exception)
        {
            _log.LogError(exception, "Failed to get Split Tunneling tag to subscribe");

            return Array.Empty<string>();
        }
    }
}
