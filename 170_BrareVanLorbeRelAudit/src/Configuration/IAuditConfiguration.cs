/*
 * Contract exposing audit settings: periods for auditing, event log reading, publishing and
 * configuration refresh, plus the database location and name and an enable flag.
 */
using System;

namespace BrareVan.LorbeRel.Audit.Configuration;

public interface IAuditConfiguration
{
    TimeSpan GetSystemAuditPeriod();
    TimeSpan GetCurrentDayAuditPeriod();
    TimeSpan GetPeriodForReadEventLog();
    TimeSpan GetAuditPublishPeriod();
    TimeSpan GetSystemAuditTolerancePeriod();
    string GetDatabaseDirectoryPath();
    string GetDatabaseName();
    TimeSpan GetPeriodForConfigurationRefresh();
    TimeSpan GetPeriodForCheckingToReadEventLog();
    bool IsAuditEnabled();
}
