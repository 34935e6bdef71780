/*
 * Builds request payload objects from a BrazeConfiguration. The respond-with payloads echo the
 * configured user id and config time, and one overload also sets the triggers and feed flags. The
 * device-information payload is copied field by field from the configuration's environment
 * information. Each call creates a new object, and nothing is cached.
 */
using BrareVan.BrazeWrapper.Models.Misc;
using BrareVan.BrazeWrapper.Sdk.Configuration.Internal;

// ReSharper disable once CheckNamespace
namespace BrareVan.BrazeWrapper.Http.Extensions;

internal static class BrazeConfigurationExtensions
{
    public static RespondWithPayload GetRespondWithPayload(this BrazeConfiguration config) =>
        new()
        {
            UserId = config.UserId,
            Config = new RespondWithConfig
            {
                ConfigTime = config.ConfigTime
            }
        };

    /// <summary>
    /// Works like the one-argument overload but also sets Triggers and Feed from the caller's
    /// booleans; the other overload leaves both at their default values.
    /// </summary>
    public static RespondWithPayload GetRespondWithPayload(this BrazeConfiguration config, bool isTriggersRequest, bool isFeedRequest) =>
        new()
        {
            UserId = config.UserId,
            Config = new RespondWithConfig
            {
                ConfigTime = config.ConfigTime
            },
            Triggers = isTriggersRequest,
            Feed = isFeedRequest,
        };

    public static DeviceInformationPayload GetDeviceInformationPayload(this BrazeConfiguration config)
    {
        // EnvironmentInformation is read once, and each of its seven fields is mapped unchanged
        // onto the payload.
        var environment = config.EnvironmentInformation;
        return new()
        {
            BrowserName = environment.BrowserName,
            BrowserVersion = environment.BrowserVersion,
            OsVersion = environment.OsVersion,
            DisplayResolution = environment.DisplayResolution,
            Locale = environment.Locale,
            TimeZone = environment.TimeZone,
            UserAgent = environment.UserAgent,
        };
    }
}
