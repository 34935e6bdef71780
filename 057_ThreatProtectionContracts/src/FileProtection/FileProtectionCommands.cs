/*
 * Defines file-protection commands as immutable readonly record structs nested in one static
 * class, each carrying only the arguments of one request; parameterless ones hold no data.
 */
using System;

namespace ThreatProtection.Contracts.FileProtection;
public static class FileProtectionCommands
{
    public readonly record struct Start(bool DeepScanEnabled, string AccessToken);
    public readonly record struct Stop();
    public readonly record struct GetCurrentState();
    /// <summary>
    /// Take and Skip are stored unchecked; no range check happens here.
    /// </summary>
    public readonly record struct GetHistory(int Take, int Skip);
    public readonly record struct GetQuarantinedHistory(int Take, int Skip);
    public readonly record struct ClearHistory();
    public readonly record struct SetDeepScanStatus(bool Enabled);
    /// <summary>
    /// Omitting the argument yields a range of 0.
    /// </summary>
    public readonly record struct GetFileProtectionStatistics(
        int DetectedMalwareDaysRange = 0);
    public readonly record struct UnquarantineFile(Guid Id, string RestoreFolderPath, bool Overwrite = false);
    public readonly record struct DeleteQuarantinedFile(Guid Id);
    public readonly record struct DeleteFileFromHistory(Guid Id);
    public readonly record struct GetFileProtectionDailySummary(DateTime From, DateTime To);
    /// <summary>
    /// ScanPath defaults to null when not given.
    /// </summary>
    public readonly record struct StartSystemScan(string ScanPath = null);
    public readonly record struct StopSystemScan();
}
