/*
 * Stores AuditCalculation records in a LiteDB database and reads them back, with every operation
 * serialized on the shared DatabaseLock from BaseAuditRepository. Each call opens its own database
 * through CreateDb and disposes it afterwards; a null database turns the call into a no-op or an
 * empty result. Updates replace rows by deleting those with the same Created and Target and
 * inserting the new one inside a transaction. Read and write errors are logged as error reports
 * and never rethrown, so callers cannot tell a failed write from a successful one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Audit.Configuration;
using BrareVan.LorbeRel.Audit.Exceptions;
using BrareVan.LorbeRel.Audit.Models;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Audit.Repository;

internal class AuditCalculationsRepository : BaseAuditRepository, IAuditCalculationsRepository
{
    private readonly ILogger _log;

    public AuditCalculationsRepository(
        ILoggerFactory loggerFactory,
        IAuditConfiguration auditConfiguration)
        : base(auditConfiguration, loggerFactory)
    {
        _log = loggerFactory.CreateLogger("AuditPublish");
    }

    public void Create(AuditCalculation connectionEvent)
    {
        // Holding the lock for the whole open, insert and dispose sequence keeps concurrent
        // writers from opening the database at the same time.
        lock (DatabaseLock)
        {
            try
            {
                using var database = CreateDb();
                if (database is null)
                {
                    return;
                }

                _log.LogDebug("Inserting audit calculation - {auditcalculation}.", connectionEvent);
                // Plain insert outside a transaction; a failure here is logged by the catch below
                // and not retried.
                database.GetCollection<AuditCalculation>().Insert(connectionEvent);
            }
            catch (Exception ex)
            {
                _log.LogErrorReport(
                    new AuditRepositoryWriteException(
                        "Cannot insert connection event",
                        ex,
                        new Dictionary<string, object?> { ["connectionEvent"] = connectionEvent }),
                    "Cannot insert connection event {eventProperties} into database",
                    connectionEvent);
            }
        }
    }

    /// <summary>
    /// Like the single-item Update, replacement here matches Created and Target, so only rows with that
    /// timestamp and Target are removed.
    /// </summary>
    public void Update(IEnumerable<AuditCalculation> calculationsToUpdate)
    {
        lock (DatabaseLock)
        {
            LiteDatabase? database = null;
            try
            {
                database = CreateDb();
                if (database is null)
                {
                    return;
                }

                // If BeginTrans returns false the whole batch is skipped without a log entry;
                // otherwise all deletes and inserts commit together.
                if (database.BeginTrans())
                {
                    foreach (var auditCalculation in calculationsToUpdate)
                    {
                        database.GetCollection<AuditCalculation>()
                            .DeleteMany(x => x.Created == auditCalculation.Created && x.Target == auditCalculation.Target);

                        // The caller's object is stamped with the current UTC time, so the change
                        // stays on it even if the transaction is rolled back.
                        auditCalculation.Updated = DateTime.UtcNow;

                        _log.LogDebug(
                            "Updating/Inserting audit calculation - {auditcalculation}.",
                            auditCalculation);

                        database.GetCollection<AuditCalculation>().Insert(auditCalculation);
                    }

                    database.Commit();
                }
            }
            catch (Exception ex)
            {
                // database may still be null here when CreateDb itself threw; the error data then
                // lists every input item via ToString, which enumerates the sequence a second
                // time.
                RollbackSafe(database);
                _log.LogErrorReport(
                    new AuditRepositoryWriteException(
                        "Cannot update calculations into database",
                        ex,
                        new Dictionary<string, object?>
                        {
                            ["connectionEventsList"] = calculationsToUpdate.Select(l => l.ToString()).Join(", ")
                        }),
                    "Cannot update connection events into database");
            }
            finally
            {
                DisposeSafe(database);
            }
        }
    }

    public void Update(AuditCalculation calculationToUpdate)
    {
        lock (DatabaseLock)
        {
            LiteDatabase? database = null;
            try
            {
                database = CreateDb();
                if (database is null)
                {
                    return;
                }

                // Unlike Create, nothing is written when a transaction cannot be started, and the
                // call returns silently.
                if (!database.BeginTrans())
                {
                    return;
                }

                // Deletes every row with equal Created and Target before inserting the
                // replacement, so a missing row becomes a plain insert and several matching rows
                // collapse into one.
                database.GetCollection<AuditCalculation>()
                    .DeleteMany(x => x.Created == calculationToUpdate.Created && x.Target == calculationToUpdate.Target);

                calculationToUpdate.Updated = DateTime.UtcNow;

                _log.LogDebug(
                    "Updating/Inserting audit calculation - {auditcalculation}.",
                    calculationToUpdate);

                database.GetCollection<AuditCalculation>().Insert(calculationToUpdate);
                database.Commit();
            }
            catch (Exception ex)
            {
                RollbackSafe(database);
                _log.LogErrorReport(
                    new AuditRepositoryWriteException(
                        "Cannot update calculation into database",
                        ex,
                        new Dictionary<string, object?>
                        {
                            ["connectionEventsList"] = calculationToUpdate
                        }),
                    "Cannot update connection events into database");
            }
            finally
            {
                DisposeSafe(database);
            }
        }
    }

    public AuditCalculation[] GetAll()
    {
        lock (DatabaseLock)
        {
            try
            {
                // RetryPolicy wraps the open and the read together, so each retry opens a fresh
                // database.
                return RetryPolicy.Execute(() =>
                {
                    using var database = CreateDb();
                    return database?.GetCollection<AuditCalculation>().FindAll().ToArray()
                        ?? Array.Empty<AuditCalculation>();
                });
            }
            catch (Exception ex)
            {
                _log.LogErrorReport(
                    new AuditRepositoryReadException("Cannot get calculations from database", ex),
                    "Cannot get connection events from database");
                // Once the retries fail an empty array is returned, which callers see the same as
                // an empty collection.
                return Array.Empty<AuditCalculation>();
            }
        }
    }

    public AuditCalculation[] GetSince(DateTime since)
    {
        // Both sides go through ToUniversalTime, which treats unspecified-kind values as local;
        // the bound is inclusive, e.g. since 10:00 UTC keeps a row created at 10:00 UTC.
        return GetWhere(x => x.Created.ToUniversalTime() >= since.ToUniversalTime())
            .ToArray();
    }

    private IEnumerable<AuditCalculation> GetWhere(Func<AuditCalculation, bool> predicate)
    {
        return GetAll().Where(predicate);
    }

    /// <summary>
    /// Logs and swallows dispose failures, so the finally blocks of both Update methods cannot
    /// throw from here.
    /// </summary>
    private void DisposeSafe(LiteDatabase? database)
    {
        try
        {
            database?.Dispose();
        }
        catch (Exception ex)
        {
            _log.LogErrorReport(
                new AuditRepositoryException("Failed to dispose database session.", ex),
                "Failed to dispose database session.",
                ex.Message);
        }
    }
}
