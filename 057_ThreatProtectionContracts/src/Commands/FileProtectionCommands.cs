/*
 * Immutable message records for file protection requests, covering starting and stopping, state
 * and history queries, settings, statistics and quarantine handling. They carry only parameters
 * and have no behavior.
 */
using System;

namespace ThreatProtection.Contracts.Commands;

public static class FileProtectionCommands
{
    public readonly record struct Start(bool DeepScanEnabled, string AccessToken);
    public readonly record struct Stop();
    public readonly record struct GetCurrentState();
    public readonly record struct GetNowScanning();

    /// <summary>
    /// Take and Skip page through history and are not validated here.
    /// </summary>
    public readonly record struct GetHistory(int Take, int Skip);
    public readonly record struct ClearHistory();
    public readonly record struct SetDeepScanStatus(bool Enabled);
    public readonly record struct SetDeviceCountry(string Country);
    /// <summary>
    /// The range defaults to 0 when the caller omits it.
    /// </summary>
    public readonly record struct GetFileProtectionStatistics(int DetectedMalwareDaysRange = 0);

    public readonly record struct ListQuarantinedFiles();
    /// <summary>
    /// Overwrite is false unless the caller sets it.
    /// </summary>
    public readonly record struct UnquarantineFile(Guid Id, string RestoreFolderPath, bool Overwrite = false);
    public readonly record struct DeleteQuarantinedFile(Guid Id);
    public readonly record struct DeleteAllQuarantinedFiles();
    public readonly record struct GetDailySummary(DateTime From, DateTime To);
}
