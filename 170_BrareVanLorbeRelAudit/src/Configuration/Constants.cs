/*
 * Fixed audit intervals, from one minute to seven days. They are static readonly because a
 * TimeSpan cannot be const. All of them except OnceTaskRunDelay are exposed through
 * AuditConfiguration getters.
 */
using System;

namespace BrareVan.LorbeRel.Audit.Configuration;

public static class Constants
{
    public static readonly TimeSpan OnceTaskRunDelay = TimeSpan.FromMinutes(1);

    public static readonly TimeSpan PeriodForCheckingToReadEventLog = TimeSpan.FromMinutes(1);

    public static readonly TimeSpan SystemAuditPeriod = TimeSpan.FromDays(7);

    public static readonly TimeSpan SystemAuditTolerancePeriod = TimeSpan.FromDays(3);

    public static readonly TimeSpan PeriodForReadEventLog = TimeSpan.FromHours(1);

    public static readonly TimeSpan CurrentDayAuditPeriod = TimeSpan.FromMinutes(15);

    public static readonly TimeSpan AuditPublishPeriod = TimeSpan.FromMinutes(1);

    public static readonly TimeSpan ConfigurationRefreshPeriod = TimeSpan.FromHours(1);
}
