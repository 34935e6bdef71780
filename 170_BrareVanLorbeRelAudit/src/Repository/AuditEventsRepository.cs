/*
 * Stores AuditEvent rows in a LiteDB collection, opening a new database for each operation while
 * holding the inherited DatabaseLock. Write failures are logged as AuditRepositoryWriteException
 * and read failures end in an empty array; neither is rethrown. Update works in one transaction:
 * it deletes a whole source's events and everything before a cutoff day, then inserts a new batch,
 * and when it ends it releases the task returned by WaitForDataLoaded. GetLast and GetSince filter
 * the result of GetAll in memory.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Audit.Configuration;
using BrareVan.LorbeRel.Audit.Exceptions;
using BrareVan.LorbeRel.Audit.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Shared;
using LiteDB;

namespace BrareVan.LorbeRel.Audit.Repository;

internal class AuditEventsRepository : BaseAuditRepository, IAuditEventsRepository
{
    private readonly ILogger _log;
    /// <summary>
    /// Signalled from Update's finally block, so waiters on WaitForDataLoaded are released when an
    /// Update ends, whether it committed, returned early or failed.
    /// </summary>
    private readonly ExtendedTaskCompletionSource _initialDataReadTask = new();

    public AuditEventsRepository(ILoggerFactory loggerFactory, IAuditConfiguration auditConfiguration)
        : base(auditConfiguration, loggerFactory)
    {
        _log = loggerFactory.CreateLogger("AuditPublish");
    }

    public void Create(AuditEvent connectionEvent)
    {
        lock (DatabaseLock)
        {
            try
            {
                using var database = CreateDb();

                if (database is null)
                {
                    return;
                }

                _log.LogDebug("Inserting audit event - {auditevent}.", connectionEvent);
                var databaseCollection = database.GetCollection<AuditEvent>();
                databaseCollection.Insert(connectionEvent);
            }
            catch (Exception exception)
            {
                // The failed event is put into the exception's Data, so the logged report carries
                // it. Nothing is rethrown to the caller.
                var bubbleInsertException = new AuditRepositoryWriteException("Cannot insert connection event", exception,
                    new Dictionary<string, object>
                    {
                        { "connectionEvent", connectionEvent }
                    });
                _log.LogErrorReport(bubbleInsertException, "Cannot insert connection event {eventProperties} into database", connectionEvent);
            }
        }
    }

    public void Update(IEnumerable<AuditEvent> newEventsToInsert, EventSource deleteAllBySource, DateTime deleteAllOlderThen)
    {
        lock (DatabaseLock)
        {
            LiteDatabase database = null;
            try
            {
                database = CreateDb();

                if (database is null)
                {
                    return;
                }

                // If no transaction can be started, nothing is deleted or inserted, but the
                // finally block still disposes the database and signals the load task.
                if (!database.BeginTrans())
                {
                    return;
                }

                // Both deletes and all inserts share one transaction, so a failure at any step
                // rolls back rather than leaving a source's events deleted but not replaced.
                DeleteByEventSource(deleteAllBySource, database);
                DeleteOlderByTimeStamp(deleteAllOlderThen, database);

                foreach (var connectionEvent in newEventsToInsert)
                {
                    _log.LogDebug("Updating/inserting audit event - {auditevent}.", connectionEvent);
                    var databaseCollection = database.GetCollection<AuditEvent>();
                    databaseCollection.Insert(connectionEvent);
                }

                database.Commit();
            }
            catch (Exception exception)
            {
                RollbackSafe(database);
                var bubbleUpdateException = new AuditRepositoryWriteException("Cannot update connection events into database", exception,
                    new Dictionary<string, object>
                    {
                        { "connectionEventsList", newEventsToInsert }
                    });
                _log.LogErrorReport(bubbleUpdateException, "Cannot update connection events into database");
            }
            finally
            {
                DisposeSafe(database);
                _initialDataReadTask.TrySetResult();
            }
        }
    }

    public AuditEvent[] GetAll()
    {
        lock (DatabaseLock)
        {
            try
            {
                // RetryPolicy reruns the whole open-and-read block, with up to three retries after
                // the first attempt. A database that fails to open is not retried, because
                // CreateDb returns null and the block then yields an empty array.
                var connectionEvents = RetryPolicy.Execute(() =>
                {
                    using var database = CreateDb();
                    var databaseCollection = database?.GetCollection<AuditEvent>();
                    var events = databaseCollection?.FindAll()?.ToArray() ?? Array.Empty<AuditEvent>();

                    _log.LogDebug("Get all audit event retrieved list of {count} events.", events.Length);
                    return events;
                });
                return connectionEvents;
            }
            catch (Exception exception)
            {
                var bubbleReadException = new AuditRepositoryReadException("Cannot get connection events from database", exception);
                _log.LogErrorReport(bubbleReadException, "Cannot get connection events from database");
            }
        }

        // Reached only after every attempt failed and was logged, so callers get no events instead
        // of an exception.
        return Array.Empty<AuditEvent>();
    }

    public AuditEvent GetLast()
    {
        var connectionEvents = GetAll();
        // Sorting on UTC-converted timestamps keeps events with different DateTimeKind in one
        // order. An empty table gives null.
        return connectionEvents.OrderBy(x => x.TimeStamp.ToUniversalTime()).LastOrDefault();
    }

    public AuditEvent GetLast(Func<AuditEvent, bool> searchPredicate)
    {
        var connectionEvents = GetAll();
        return connectionEvents.Where(searchPredicate)
            .OrderBy(x => x.TimeStamp.ToUniversalTime())
            .LastOrDefault();
    }

    public AuditEvent[] GetSince(DateTime since)
    {
        var connectionEvents = GetAll();
        // Keeps events strictly later than since, after both sides are converted to UTC, so an
        // event exactly at since is excluded.
        return connectionEvents.Where(e => e.TimeStamp.ToUniversalTime() > since.ToUniversalTime()).ToArray();
    }

    public Task WaitForDataLoaded()
    {
        return _initialDataReadTask.Task;
    }

    private void DeleteByEventSource(EventSource deleteBySource, LiteDatabase database)
    {
        database.GetCollection<AuditEvent>()
            .DeleteMany(d => d.Source == deleteBySource);
    }

    private void DeleteOlderByTimeStamp(DateTime olderThen, LiteDatabase database)
    {
        database.GetCollection<AuditEvent>()
            .DeleteMany(d => d.TimeStamp.Date < olderThen.Date);
    }

    /// <summary>
    /// Called from the finally block, so a dispose failure is logged here instead of escaping and
    /// replacing the update's outcome.
    /// </summary>
    private void DisposeSafe(LiteDatabase database)
    {
        try
        {
            database?.Dispose();
        }
        catch (Exception exception)
        {
            var bubbleUpdateException = new AuditRepositoryException("Failed to dispose database session.", exception);
            _log.LogErrorReport(bubbleUpdateException, "Failed to dispose database session.",
                exception.Message);
        }
    }
}
