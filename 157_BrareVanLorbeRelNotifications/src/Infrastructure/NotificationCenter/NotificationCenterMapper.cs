/*
 * Declares conversions between stored history DTOs and core NotificationCenterHistoryItem objects,
 * and Mapperly supplies the bodies of these partial methods.
 */
#nullable enable
using BrareVan.LorbeRel.Notifications.Infrastructure.LocalDatabase.NotificationCenterStorage;
using LorbeRel.Core.Models.NotificationCenter;
using Riok.Mapperly.Abstractions;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;

[Mapper]
internal static partial class NotificationCenterMapper
{
    /// <summary>
    /// Converts a whole array of stored DTOs in one call, one item for each element.
    /// </summary>
    public static partial NotificationCenterHistoryItem[] MapArray(NotificationCenterHistoryItemDto[] notificationCenterHistoryItemDtos);
    public static partial NotificationCenterHistoryItemDto Map(NotificationCenterHistoryItem notificationCenterHistoryItem);
    public static partial NotificationCenterHistoryItem Map(NotificationCenterHistoryItemDto notificationCenterHistoryItemDto);
}
