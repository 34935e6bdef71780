/*
 * Converts opt-in credentials from the security contracts into MQTT connection parameters and
 * attaches the app user id passed in by NotificationCenterClient.
 */
#nullable enable
using System;
using BrareVan.LorbeRel.Mqtt.Contracts;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;

internal static class OptInExtensions
{
    public static MqttConnectionParameters ToMqttConnectionParameters(this Security.Contracts.Messages.OptIn optIn, string appUserId)
    {
        return new MqttConnectionParameters
        {
            Endpoint = optIn.Endpoint,
            UserName = optIn.UserName,
            Password = optIn.Password,
            AppUserId = appUserId,
            IssuedAt = optIn.IssuedAt.ToUtcDateTimeOffset(),
            ExpiresAt = optIn.ExpiresAt.ToUtcDateTimeOffset(),
        };
    }

    /// <summary>
    /// SpecifyKind relabels the value as UTC without shifting it, so 12:00 of any kind becomes
    /// 12:00 +00:00.
    /// </summary>
    private static DateTimeOffset ToUtcDateTimeOffset(this in DateTime dateTime)
        => new(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc));
}
