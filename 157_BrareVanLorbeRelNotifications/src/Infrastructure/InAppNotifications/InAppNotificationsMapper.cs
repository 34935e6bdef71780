/*
 * Converts in-app notifications between the domain model and the stored DTO in both directions,
 * with an array form for list reads. Mapperly supplies the method bodies and matches enum members
 * by name rather than by number.
 */
using LorbeRel.Core.Common;
using BrareVan.LorbeRel.Notifications.Contracts;
using Riok.Mapperly.Abstractions;
using BrareVan.LorbeRel.Notifications.Infrastructure.LocalDatabase.InAppNotificationStorage;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.InAppNotifications;

[Mapper(EnumMappingStrategy = EnumMappingStrategy.ByName)]
internal static partial class InAppNotificationsMapper
{
    public static partial InAppNotificationData[] MapArray(InAppNotificationDataDto[] inAppNotificationDataDtos);

    public static partial InAppNotificationData Map(InAppNotificationDataDto inAppNotificationDataDto);

    public static partial InAppNotificationDataDto Map(InAppNotificationData inAppNotificationData);
}
