/*
 * Keeps notification center history in a local LiteDB file named notifications. The LiteDb wrapper
 * is created lazily on the first access to Database. Each method maps between the domain item and
 * its DTO through NotificationCenterMapper and passes the call to the wrapper, which logs storage
 * errors and absorbs them.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Notifications.Infrastructure.LocalDatabase;
using BrareVan.LorbeRel.Notifications.Infrastructure.LocalDatabase.NotificationCenterStorage;
using LorbeRel.Core.Common;
using BrareVan.Liberation.Configuration;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter;
using System;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.History;

public class NotificationCenterHistory : INotificationCenterHistory
{
    private const string DatabaseName = "notifications";

    private readonly ILogger _log;

    private readonly ThreadSafeLazyFactory<LiteDb<NotificationCenterHistoryItemDto>> _lazyDatabase;

    private LiteDb<NotificationCenterHistoryItemDto> Database => _lazyDatabase.Value;

    public NotificationCenterHistory(ILogger<NotificationCenterHistory> logger)
    {
        _log = logger;
        _lazyDatabase = new ThreadSafeLazyFactory<LiteDb<NotificationCenterHistoryItemDto>>(() =>
        {
            _log.LogInformation("Initializing {DatabaseName}", DatabaseName);

            var liteDb = new LiteDb<NotificationCenterHistoryItemDto>(ApplicationPaths.LocalAppData,
                DatabaseName,
                logger);

            _log.LogInformation("Successfully initialized {DatabaseName}", DatabaseName);
            return liteDb;
        });
    }

    public void Add(NotificationCenterHistoryItem historyItem)
        => Database.Add(NotificationCenterMapper.Map(historyItem));

    /// <summary>
    /// Items come back most recently delivered first, with paging applied in storage.
    /// </summary>
    public NotificationCenterHistoryItem[] Get(int limit = int.MaxValue, int skip = 0)
        => NotificationCenterMapper.MapArray(Database.GetList(limit, skip));

    public NotificationCenterHistoryItem? GetById(Guid id)
    {
        var dto = Database.Get(id);
        // Null when no row has that Id or when the lookup failed.
        return dto == null ? null : NotificationCenterMapper.Map(dto);
    }

    public void Update(NotificationCenterHistoryItem historyItem)
        => Database.Update(NotificationCenterMapper.Map(historyItem));

    public void DeleteById(Guid id)
        => Database.Delete(id);

    public void DeleteAll()
        => Database.DeleteAll();

    public void MarkHistoryItemAsCleared(string messageId)
    {
        // messageId must be the GUID text of a stored item's Id, since Guid.Parse throws on any
        // other format. The item is read, its Tracked is set to Cleared, and the whole item is
        // written back.
        var item = GetById(Guid.Parse(messageId))!;
        item.Tracked = AckTrackTypes.Cleared;

        Update(item);
    }

    public void DisposeDatabase()
        => Database.DisposeDatabase();
}
