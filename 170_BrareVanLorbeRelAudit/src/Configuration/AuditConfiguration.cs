/*
 * Serves audit settings. Every period comes straight from Constants, and the database name and
 * folder are fixed. Only the audit-enabled flag is read from the injected service feature
 * configuration.
 */
using Microsoft.Extensions.Options;
using BrareVan.Liberation.Configuration;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models.Settings;
using System;
using System.IO;

namespace BrareVan.LorbeRel.Audit.Configuration;

public class AuditConfiguration: IAuditConfiguration
{
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;

    private const string DatabaseName = "auditevents";

    private const string RecordsFolderName = "records";

    public AuditConfiguration(IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig)
    {
        _serviceFeatureConfig = serviceFeatureConfig;
    }

    /// <summary>
    /// The period getters return the same value on every call. Changing one means editing
    /// Constants, which also changes any code that reads Constants directly.
    /// </summary>
    public TimeSpan GetCurrentDayAuditPeriod()
    {
        return Constants.CurrentDayAuditPeriod;
    }

    public TimeSpan GetPeriodForReadEventLog()
    {
        return Constants.PeriodForReadEventLog;
    }

    public TimeSpan GetAuditPublishPeriod()
    {
        return Constants.AuditPublishPeriod;
    }

    public TimeSpan GetPeriodForCheckingToReadEventLog()
    {
        return Constants.PeriodForCheckingToReadEventLog;
    }

    public TimeSpan GetSystemAuditPeriod()
    {
        return Constants.SystemAuditPeriod;
    }

    public TimeSpan GetSystemAuditTolerancePeriod()
    {
        return Constants.SystemAuditTolerancePeriod;
    }

    public string GetDatabaseDirectoryPath()
    {
        // The path is machine-wide, under CommonApplicationData, so it is the same for every user
        // on the machine, for example C:\ProgramData\LorbeRel\records.
        return Path.Combine(ApplicationPaths.ProgramData, RecordsFolderName);
    }

    public string GetDatabaseName()
    {
        return DatabaseName;
    }

    public bool IsAuditEnabled()
    {
        // Reads CurrentValue on each call, so a reloaded configuration changes the answer without
        // rebuilding this object.
        return _serviceFeatureConfig.CurrentValue.IsAuditEnabled;
    }

    /// <summary>
    /// Unlike the feature flag, this period is fixed and does not follow configuration changes.
    /// </summary>
    public TimeSpan GetPeriodForConfigurationRefresh()
    {
        return Constants.ConfigurationRefreshPeriod;
    }
}
