/*
 * Collects the constants the threat protection UI shares: service and folder names, a
 * settings-database key, message IDs, timing values, and the machine-wide settings database path.
 * Most are compile-time constants. The resource-backed default and TpFilePath are computed when
 * Consts is first initialized, and the path is built from the common application data folder,
 * ProductName and ThreatProtection.
 */
using System;
using System.IO;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Common;

public static class Consts
{
    public const string UserJourneyConfigName = "UserJourney";
    public const string Dash = "-";
    public const string Zero = "0";
    public const string ThreatProtectionServiceName = "dravirel-threatprotection-service";
    public const string ThreatProtection = "ThreatProtection";
    /// <summary>
    /// TpFilePath is built from ThreatProtection, not from this constant, so changing only the
    /// folder name leaves the database path as it is.
    /// </summary>
    public const string ThreatProtectionFolderName = "ThreatProtection";
    public const string ThreatProtectionContractsDllName = "BrareVan.ThreatProtection.Contracts";
    /// <summary>
    /// This aliases ThreatProtection, so it holds the same text.
    /// </summary>
    public const string ThreatProtectionConfigName = ThreatProtection;
    /// <summary>
    /// SettingsConfigurationExtensions casts this key to SettingsKey and registers it against the
    /// database at TpFilePath.
    /// </summary>
    public const string TpSettingsDbKey = "threatProtectionSettingsDb";
    public const int FileProtectionUserMessageID_FileTypeNotScannable = 1;
    public const int FileProtectionUserMessageID_ArchiveEncrypted = 6;
    public const string ThreatProtectionDashboardKey = "threatprotection";
    /// <summary>
    /// ProductName is a segment of TpFilePath, so renaming it changes where the settings database
    /// is looked for.
    /// </summary>
    public const string ProductName = "LorbeRel";
    public const int BlockedUrlsRefreshRate = 60; // fetch data every 60 seconds
    public const int PeriodOfDaysForTpReferrersCount = 30;
    public const int WebActivitySearchTypingDelay = 500;
    public const int ResiliencyTaskIntervalInSeconds = 60;

    /// <summary>
    /// This is readonly rather than const because its value comes from the resource class at type
    /// initialization, so it can't be used in attribute arguments or switch labels.
    /// </summary>
    public static readonly string ThreatProtectionWebProtectionConfigDefaultValue = ConstResources.ThreatProtectionWebProtectionConfigDefaultValue;

    /// <summary>
    /// This is shared machine-wide, not per user: for example
    /// C:\ProgramData\LorbeRel\ThreatProtection\Settings\settings.db on a default install.
    /// </summary>
    public static readonly string TpFilePath = Path.Combine(
                                           Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                           ProductName,
                                           ThreatProtection,
                                           "Settings",
                                           "settings.db");
}
