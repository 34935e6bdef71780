using System;
using System.IO;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Common;
using BrareVan.Liberation.Configuration;
using SQLite;

namespace BrareVan.LorbeRel.Family.Storage;

/// <summary>
/// The single SQLite store behind the family tables, shared by every account on the machine.
/// </summary>
/// <remarks>
/// Every connection is created and disposed within one operation.
/// </remarks>
internal sealed class FamilyDatabase
{
    public static readonly string DefaultPath = Path.Combine(ApplicationPaths.LocalAppData, "family.db");

    /// <summary>
    /// FullMutex serializes calls made on one connection across threads. BusyTimeout waits up to 5
    /// seconds when another process holds the file lock.
    /// </summary>
    private const SQLiteOpenFlags OpenFlags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;

    private static readonly TimeSpan _busyTimeout = TimeSpan.FromSeconds(5);

    private readonly string _path;
    private readonly ILogger<FamilyDatabase> _logger;

    public FamilyDatabase(string path, ILogger<FamilyDatabase> logger)
    {
        _path = path;
        _logger = logger;
    }

    /// <summary>
    /// Opens a connection for one operation, and creates the table behind it if missing.
    /// </summary>
    public T Run<TRow, T>(Func<SQLiteConnection, T> action, T fallback, string description) where TRow : new()
    {
        try
        {
            using var connection = Open();
            // Creating the table on every call makes the first use of each table work without a
            // separate setup step.
            connection.CreateTable<TRow>();
            return action(connection);
        }
        catch (Exception ex) when (ex is SQLiteException or IOException or UnauthorizedAccessException)
        {
            var error = new FamilyStorageException(description, ex);
            // A corrupt or non-database file would fail on every call, so it is removed and the
            // next call starts empty; all stored progress is lost.
            if (ex is SQLiteException { Result: SQLite3.Result.Corrupt or SQLite3.Result.NonDBFile })
            {
                error.Data["DatabaseDeleted"] = Delete().ToString();
            }

            _logger.LogErrorReport(error.StampStackTrace(), "Failed to {Action}", description);
            return fallback;
        }
    }

    private SQLiteConnection Open()
    {
        // SQLite does not create missing folders, so the folder is created first.
        Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
        return new SQLiteConnection(_path, OpenFlags, storeDateTimeAsTicks: true) { BusyTimeout = _busyTimeout };
    }

    /// <summary>
    /// Deletes a database that cannot be read; the next call creates an empty one in its place.
    /// </summary>
    private bool Delete()
    {
        try
        {
            // File.Delete does not throw when the file is missing, so a missing journal is fine.
            File.Delete(_path);
            File.Delete(_path + "-journal");
            _logger.LogInformation("Deleted the unreadable family database, the next call creates it again");
            return true;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            _logger.LogWarning(ex, "Failed to delete the unreadable family database");
            return false;
        }
    }
}
