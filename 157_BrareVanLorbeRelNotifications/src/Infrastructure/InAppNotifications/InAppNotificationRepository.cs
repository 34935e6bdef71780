/*
 * Stores in-app notifications in a LiteDB file named inappnotifications under the app's local data
 * folder. The file is opened lazily on first use. Each public method first calls IsDbNull, which
 * forces that lazy creation, and returns a neutral value when no database is available. Otherwise
 * it converts between InAppNotificationData and the stored DTO through InAppNotificationsMapper
 * and hands the work to LiteDb. Reads are then narrowed to the requesting user, where a stored
 * UserId of 0 matches anyone.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts.InAppNotifications;
using BrareVan.LorbeRel.Notifications.Infrastructure.LocalDatabase;
using BrareVan.LorbeRel.Notifications.Infrastructure.LocalDatabase.InAppNotificationStorage;
using LorbeRel.Core.Common;
using BrareVan.Liberation.Configuration;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Shared;
using System;
using LorbeRel.Core.Models.InAppNotifications;
using InAppNotificationDataFilter = LorbeRel.Core.Models.InAppNotifications.InAppNotificationDataFilter;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.InAppNotifications;

public sealed class InAppNotificationRepository(ILogger<InAppNotificationRepository> logger) : IInAppNotificationRepository, IDisposable
{
    private const string DatabaseName = "inappnotifications";

    private readonly ILogger _log = logger;

    /// <summary>
    /// Runs once, on the first read of Database, and logs before and after creating the wrapper.
    /// The wrapper opens the file itself only on its own first operation.
    /// </summary>
    private readonly ThreadSafeLazyFactory<LiteDb<InAppNotificationDataDto>> _lazyDatabase =
        new(() =>
        {
            logger.LogInformation("Initializing {DatabaseName}", DatabaseName);

            var liteDb = new LiteDb<InAppNotificationDataDto>(ApplicationPaths.LocalAppData, DatabaseName, logger);

            logger.LogInformation("Successfully initialized {DatabaseName}", DatabaseName);
            return liteDb;
        });

    private LiteDb<InAppNotificationDataDto> Database => _lazyDatabase.Value;

    public void Add(InAppNotificationData inAppNotificationData)
    {
        if (IsDbNull())
        {
            return;
        }
        Database.Add(InAppNotificationsMapper.Map(inAppNotificationData));
    }

    public InAppNotificationData Insert(InAppNotificationData inAppNotificationData)
    {
        if (IsDbNull())
        {
            return inAppNotificationData;
        }

        var item = InAppNotificationsMapper.Map(inAppNotificationData);
        // Null when the write failed or no database could be opened, because LiteDb logs errors
        // and returns the default instead of throwing.
        var id = Database.Insert(item);

        if (id == null)
        {
            return inAppNotificationData;
        }

        // On success the stored key is written back into the caller's object, which is also the
        // return value.
        inAppNotificationData.Id = id.AsGuid;
        return inAppNotificationData;
    }

    public InAppNotificationData[] Get(InAppNotificationDataFilter filter)
    {
        if (IsDbNull())
        {
            return [];
        }

        // Paging happens in storage before the user filter. With Limit 10, if three of those rows
        // belong to another user, only seven come back.
        var allApps = InAppNotificationsMapper.MapArray(Database.GetList(filter.Limit, filter.Skip));
        return FilterInAppNotificationsDataByUserId(allApps, filter);
    }

    public InAppNotificationData GetByMessageId(InAppNotificationDataFilter filter)
    {
        if (IsDbNull())
        {
            return new InAppNotificationData();
        }

        // Exact match on MessageId. If several rows share it, only the first one found is used.
        var notificationBymessageId = Database.GetWhere(nameof(InAppNotificationDataDto.MessageId), filter.MessageId).FirstOrDefault();

        var app = notificationBymessageId == null
            ? new InAppNotificationData()
            : InAppNotificationsMapper.Map(notificationBymessageId);
        // Null when the row found belongs to a different, non-zero user.
        return FilterInAppNotificationDataByUserId(app, filter);
    }

    private bool IsDbNull()
    {
        if (Database != null)
        {
            return false;
        }
        _log.LogWarning("InAppRepository is null!");
        return true;
    }

    public void Update(InAppNotificationData notificationData)
    {
        if (IsDbNull())
        {
            return;
        }

        Database.Update(InAppNotificationsMapper.Map(notificationData));
    }

    public void DeleteById(Guid id)
    {
        if (IsDbNull())
        {
            return;
        }

        Database.Delete(id);
    }

    public void DeleteAll()
    {
        if (IsDbNull())
        {
            return;
        }

        Database.DeleteAll();
    }

    public void DisposeDatabase()
    {
        if (IsDbNull())
        {
            return;
        }

        Database.DisposeDatabase();
    }

    public void DropObsoleteRows()
    {
        if (IsDbNull())
        {
            return;
        }
        var utcNow = DateTime.UtcNow;
        // Every row is compared against the same captured instant, with its Expiry first converted
        // to UTC.
        Database.DeleteWhere(it => utcNow > it.AppNotification.Expiry.ToUniversalTime());
    }

    public void Dispose()
    {
        DisposeDatabase();
    }

    private InAppNotificationData? FilterInAppNotificationDataByUserId(InAppNotificationData notification,
        InAppNotificationDataFilter filter)
    {
        if (!CheckIfUserIdMatchOrIsDefault(notification.UserId, filter.UserId))
        {
            return null;
        }
        return notification;
    }

    private InAppNotificationData[] FilterInAppNotificationsDataByUserId(InAppNotificationData[] notifications,
        InAppNotificationDataFilter filter)
    {
        var result = notifications
            .Where((notification) => CheckIfUserIdMatchOrIsDefault(notification.UserId, filter.UserId))
            .SafeToArray();
        return result;
    }

    /// <summary>
    /// Example: with expectedUserId 5, rows with UserId 5 or 0 pass and a row with 7 is dropped.
    /// </summary>
    private bool CheckIfUserIdMatchOrIsDefault(int userId, int expectedUserId)
    {
        return userId == expectedUserId || userId == 0;
    }
}
