using Autofac;
using BrareVan.LorbeRel.Audit;
using BrareVan.LorbeRel.Audit.Calculation.Connection;
using BrareVan.LorbeRel.Audit.Calculation.Os;
using BrareVan.LorbeRel.Audit.Common;
using BrareVan.LorbeRel.Audit.Configuration;
using BrareVan.LorbeRel.Audit.EventObservers;
using BrareVan.LorbeRel.Audit.Models;
using BrareVan.LorbeRel.Audit.Repository;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using LorbeRel.Core.Interfaces.DateTimeProvider;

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

    private class NoPowerEvents : ISystemPowerEventsObserver
    {
        public Task ReadEventLog() => Task.CompletedTask;
    }

    private static IContainer BuildContainer()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<AuditModule>();
        builder.RegisterInstance<ILoggerFactory>(NullLoggerFactory.Instance);
        builder.RegisterInstance<IAuditConfiguration>(new TempAuditConfiguration(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));
        return builder.Build();
    }

    [Test]
    public async Task RecordedSystemEventsAreQueriedAndSummedPerDay()
    {
        using var container = BuildContainer();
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

    [Test]
    public void BatchUpdateKeepsTheRowsOfOtherTargetsCreatedAtTheSameTime()
    {
        using var container = BuildContainer();
        var calculations = container.Resolve<IAuditCalculationsRepository>();
        var day = DateTime.Now.Date.AddDays(-1);

        calculations.Update([
            new AuditCalculation(day, day, TimeSpan.FromHours(1), AuditTarget.Os),
            new AuditCalculation(day, day, TimeSpan.FromHours(2), AuditTarget.Vpn)
        ]);

        Assert.That(calculations.GetAll().Select(c => c.Target), Is.EquivalentTo(new[] { AuditTarget.Os, AuditTarget.Vpn }));
    }

    [Test]
    public async Task DayWithoutVpnEventsAfterYesterdaysDisconnectCountsNoVpnTime()
    {
        using var container = BuildContainer();
        var events = container.Resolve<IAuditEventsRepository>();
        var calculations = container.Resolve<IAuditCalculationsRepository>();
        var yesterday = DateTime.Now.Date.AddDays(-1);
        var session = Guid.NewGuid();
        events.Update([
            new AuditEvent(yesterday.AddHours(10), ActivityState.Active, AuditTarget.Vpn, EventSource.Adapter, session),
            new AuditEvent(yesterday.AddHours(11), ActivityState.Inactive, AuditTarget.Vpn, EventSource.Adapter, session)
        ], EventSource.Adapter, yesterday.AddDays(-10));
        var service = new ConnectionTimeCalculatingService(calculations, events, container.Resolve<IAuditConfiguration>(), null!,
            container.Resolve<IDateTimeProvider>(), NullLoggerFactory.Instance, container.Resolve<ISessionIdentityProvider>(), null!,
            container.Resolve<IActiveOsTimeCalculatingService>(), new NoPowerEvents());

        await service.CalculateAsync();

        var vpnDays = calculations.GetAll().Where(c => c.Target == AuditTarget.Vpn).ToDictionary(c => c.Created.Date, c => c.SessionDuration);
        Assert.That(vpnDays, Is.EqualTo(new Dictionary<DateTime, TimeSpan> { [yesterday] = TimeSpan.FromHours(1), [DateTime.Now.Date] = TimeSpan.Zero }));
    }
}
