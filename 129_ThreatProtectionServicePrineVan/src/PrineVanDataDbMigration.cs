/*
 * Copies the ThreatProtection data.db file into the PrineVan web protection folder, or deletes it
 * if it is larger than 200 MiB. MigrateLibmanglerDataDbToPrineVan runs a set of guard checks, then
 * the size check, then the copy. The size check reports the file size to developer analytics and
 * may delete the data.db* files instead of copying them. Settings and feature config are read
 * through CurrentValue each time they are used. The result is true only when a copy took place,
 * and any exception is logged and turned into false.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using ThreatProtection.Contracts;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Infrastructure;
using ThreatProtectionService.Infrastructure.Files;
using ThreatProtectionService.PrineVan.Exceptions;

namespace ThreatProtectionService.PrineVan;

/// <summary>
/// Handles migration of the ThreatProtection database (data.db) to the PrineVan folder.
/// </summary>
public class PrineVanDataDbMigration
{
    private readonly ILogger<PrineVanDataDbMigration> _log;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    private readonly IDirectory _directory;
    private readonly IFile _file;
    private readonly IDeveloperAnalytics _developerAnalytics;

    /// <summary>
    /// 200 × 1024 × 1024 = 209,715,200 bytes. A file of exactly this size still migrates because
    /// the check uses &lt;=.
    /// </summary>
    private const long MaxDbSizeBytes = 200L * 1024 * 1024;
    /// <summary>
    /// Used to build a CancellationTokenSource that cancels the delete call's token after 30
    /// seconds.
    /// </summary>
    private const int DeleteOperationTimeoutSeconds = 30;

    public PrineVanDataDbMigration(
        ILogger<PrineVanDataDbMigration> log,
        IOptionsMonitor<ThreatProtectionSettings> settings,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig,
        IFile file,
        IDirectory directory,
        IDeveloperAnalytics developerAnalytics)
    {
        _log = log;
        _settings = settings;
        _featureConfig = featureConfig;
        _directory = directory;
        _file = file;
        _developerAnalytics = developerAnalytics;
    }

    /// <summary>
    /// Migrates ThreatProtection database (data.db) to PrineVan folder.
    /// </summary>
    public bool MigrateLibmanglerDataDbToPrineVan()
    {
        try
        {
            // Migration is skipped if any of these hold: the feature is off, no folder is
            // configured, the target web protection folder already exists, the PrineVan database
            // folder is missing, or the source folder or its data.db is missing. CopyDataDbFile
            // creates the target folder, so a finished migration is not repeated.
            if (!_featureConfig.CurrentValue.PrineVanWebProtectionEnabled
                || _settings.CurrentValue.ThreatProtectionFolderPath == null
                || _directory.Exists(PrineVanPaths.WebProtectionPath)
                || !_directory.Exists(PrineVanPaths.DatabasePath)
                || !_directory.Exists(_settings.CurrentValue.ThreatProtectionFolderPath)
                || !_file.Exists(Path.Combine(_settings.CurrentValue.ThreatProtectionFolderPath, "data.db")))
            {
                return false;
            }

            // The size check comes before any copy, so an oversized database is removed from the
            // ThreatProtection folder and never reaches PrineVan.
            if (DeleteDataDbFilesWhenTooLarge(_settings.CurrentValue.ThreatProtectionFolderPath))
            {
                return false;
            }

            // This is the only path that returns true.
            return CopyDataDbFile(_settings.CurrentValue.ThreatProtectionFolderPath, PrineVanPaths.WebProtectionPath);
        }
        catch (Exception ex)
        {
            // An exception from any step (checks, size read, deletion or copy) is wrapped, logged
            // and then falls through to return false.
            _log.LogErrorReport(new PrineVanDataMigrationException("Failed to migrate data.db database from ThreatProtection to PrineVan.", ex).StampStackTrace(), "Failed to migrate database.");
        }

        return false;
    }

    private bool CopyDataDbFile(string threatProtectionFolderPath, string prineVanFolderPath)
    {
        var threatProtectionFilePath = Path.Combine(threatProtectionFolderPath, "data.db");
        var prineVanFilePath = Path.Combine(prineVanFolderPath, "data.db");

        // The guard requires this folder to be absent, so it must be created before the copy.
        _directory.CreateDirectory(prineVanFolderPath);
        _file.Copy(threatProtectionFilePath, prineVanFilePath);
        _log.LogInformation("ThreatProtection {DatabaseName} database was successfully migrated to PrineVan.", "data.db");

        return true;
    }

    private bool DeleteDataDbFilesWhenTooLarge(string threatProtectionFolderPath)
    {
        var dataDbFilePath = Path.Combine(threatProtectionFolderPath, "data.db");
        var dataDbSize = _file.GetLength(dataDbFilePath);

        // The size is sent before the limit check, so it is reported for every database that
        // reaches this point.
        _developerAnalytics.SendDeveloperAnalyticsEvent("WebProtection DB size", LogLevel.Information, (int)dataDbSize);

        // Example: a 150 MiB file is 157,286,400 bytes, which is at most 209,715,200, so this
        // returns false and the caller goes on to copy.
        if (dataDbSize <= MaxDbSizeBytes)
        {
            return false;
        }

        _log.LogInformation(
            "ThreatProtection {DatabaseName} exceeds size limit ({Size} > {Limit}). Skipping migration and deleting the files.",
            "data.db",
            dataDbSize,
            MaxDbSizeBytes);

        // The using declaration disposes the token source when the method returns. The pattern
        // data.db* deletes every file in the folder whose name starts with data.db, not only the
        // database itself.
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(DeleteOperationTimeoutSeconds));
        _file.DeleteFiles(threatProtectionFolderPath, "data.db*", cts.Token);

        // Returning true tells the caller to skip the copy.
        return true;
    }
}
