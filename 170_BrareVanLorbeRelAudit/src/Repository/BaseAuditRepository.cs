/*
 * Base for the audit LiteDB repositories. It opens a database file from the configured directory
 * and name, provides a retry policy and a rollback that logs instead of throwing, and holds one
 * static lock shared by every derived repository.
 */
using LiteDB;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Audit.Configuration;
using BrareVan.LorbeRel.Audit.Exceptions;
using Polly;
using Polly.Retry;
using System;
using System.IO;

namespace BrareVan.LorbeRel.Audit.Repository;

internal abstract class BaseAuditRepository
{
    /// <summary>
    /// Static, so all derived repository instances serialize database access with one another, not
    /// only within one instance.
    /// </summary>
    protected static readonly object DatabaseLock = new();
    private const int ReadRetryPolicyCount = 3;

    private readonly ILogger _log;
    private readonly IAuditConfiguration _configuration;
    protected readonly RetryPolicy RetryPolicy;

    protected BaseAuditRepository(IAuditConfiguration configuration, ILoggerFactory log)
    {
        _configuration = configuration;
        _log = log.CreateLogger<BaseAuditRepository>();
        // Handles any exception and retries up to three times after the first failure, four
        // attempts in all, logging each retry with its count from 1 to 3.
        RetryPolicy = Policy.Handle<Exception>()
            .Retry(ReadRetryPolicyCount,
                (exception, retryCount) =>
                {
                    _log.LogError("Failed to read from DB because of [{0}]. Retrying {1} time", exception.Message, retryCount);
                });
    }

    protected LiteDatabase CreateDb()
    {
        try
        {
            var databaseDirectoryPath = _configuration.GetDatabaseDirectoryPath();
            Directory.CreateDirectory(databaseDirectoryPath);

            var databaseName = _configuration.GetDatabaseName();
            var databasePath = Path.Combine(databaseDirectoryPath, databaseName);

            // Opens the file in LiteDB's shared connection mode. Each shown caller disposes the
            // returned instance after its operation.
            var connectionString = $"Filename={databasePath}; Connection=Shared;";
            return new LiteDatabase(connectionString);
        }
        catch (Exception exception)
        {
            var bubbleDatabaseCreateException = new AuditRepositoryException("Error when trying to access Audit events database.", exception);
            _log.LogErrorReport(bubbleDatabaseCreateException, "Error when trying to access Audit events database.");
        }
        // Any failure, including creating the directory, is logged and turned into null, so
        // callers must check for null.
        return null;
    }

    protected void RollbackSafe(LiteDatabase database)
    {
        try
        {
            database?.Rollback();
        }
        catch (Exception exception)
        {
            var bubbleRollbackException = new AuditRepositoryException("Error when trying to rollback Audit events database.", exception);
            _log.LogErrorReport(bubbleRollbackException, "Error when trying to rollback Audit events database.");
        }
    }
}
