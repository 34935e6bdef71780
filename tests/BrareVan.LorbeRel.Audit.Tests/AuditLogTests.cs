using Autofac;
using BrareVan.LorbeRel.Audit;
using BrareVan.LorbeRel.Audit.Calculation.Os;
using BrareVan.LorbeRel.Audit.Configuration;
using BrareVan.LorbeRel.Audit.Models;
using BrareVan.LorbeRel.Audit.Repository;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

public class AuditLogTests
{
    private class TempAuditConfiguration(string path) : IAuditConfiguration
    {
        public TimeSpan GetSystemAuditPeriod() => Constants.SystemAuditPeriod;
        public TimeSpan GetCurrentDayAuditPeriod() => Constants.CurrentDayAuditPeriod;
        public TimeSpan GetPeriodForReadEventLog() => Constants.PeriodForReadEventLog;
        public TimeSpan GetAuditPublishPeriod() => Constants.AuditPublishPeriod;
        public TimeSpan GetSystemAuditTolerancePeriod() => Constants.SystemAuditTolerancePeriod;
        public string GetDatabaseDirectoryPath() => path;
        public string GetDatabaseName() => "auditevents";
        public TimeSpan GetPeriodForConfigurationRefresh() => Constants.ConfigurationRefreshPeriod;
        public TimeSpan GetPeriodForCheckingToReadEventLog() => Constants.PeriodForCheckingToReadEventLog;
        public bool IsAuditEnabled() => true;
    }

    [Test]
    public async Task RecordedSystemEventsAreQueriedAndSummedPerDay()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<AuditModule>();
        builder.RegisterInstance<ILoggerFactory>(NullLoggerFactory.Instance);
        builder.RegisterInstance<IAuditConfiguration>(new TempAuditConfiguration(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));
        using var container = builder.Build();
        var events = container.Resolve<IAuditEventsRepository>();

        var yesterday = DateTime.Now.Date.AddDays(-1);
        var session = Guid.NewGuid();
        events.Update([
            new AuditEvent(yesterday.AddHours(1), ActivityState.Inactive, AuditTarget.Os, EventSource.EventLog, session),
            new AuditEvent(yesterday.AddHours(10), ActivityState.Active, AuditTarget.Os, EventSource.EventLog, session),
            new AuditEvent(yesterday.AddHours(12), ActivityState.Inactive, AuditTarget.Os, EventSource.EventLog, session)
        ], EventSource.EventLog, yesterday.AddDays(-10));
        await container.Resolve<IActiveOsTimeCalculatingService>().CalculateForWeekActivities();

        Assert.That(events.GetSince(yesterday.AddHours(5)).Select(e => e.State), Is.EqualTo(new[] { ActivityState.Active, ActivityState.Inactive }));
        var calculation = container.Resolve<IAuditCalculationsRepository>().GetAll().Single();
        Assert.That((calculation.Target, calculation.Created.Date, calculation.SessionDuration, calculation.IsFinal),
            Is.EqualTo((AuditTarget.Os, yesterday, TimeSpan.FromHours(2), true)));
    }
}
