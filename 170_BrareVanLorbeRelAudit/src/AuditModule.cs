using Autofac;
using Autofac.Builder;
using BrareVan.LorbeRel.Audit.Calculation;
using BrareVan.LorbeRel.Audit.Calculation.Connection;
using BrareVan.LorbeRel.Audit.Calculation.Os;
using BrareVan.LorbeRel.Audit.Common;
using BrareVan.LorbeRel.Audit.Configuration;
using BrareVan.LorbeRel.Audit.EventLog;
using BrareVan.LorbeRel.Audit.EventObservers;
using BrareVan.LorbeRel.Audit.Os;
using BrareVan.LorbeRel.Audit.Repository;
using BrareVan.LorbeRel.Audit.Time;
using LorbeRel.Core.Common;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.Audit;

public class AuditModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Every service here is a singleton, so one instance serves the whole container lifetime
        // and must tolerate calls from multiple threads.
        // Each service is resolved by its interfaces (IAuditEventsRepository, IAfterInit...), so all are exposed.
        new FluentContainerBuilder(builder, isSingleton: true, exposeAll: true)
            .Add<SessionIdentityProvider>()
            .Add<AuditRepositoryLogger>(null, false)
            .Add<AuditEventsRepository>()
            .Add<AuditCalculationsRepository>()
            .Add<EventLogSource>()
            .Add<AuditConfiguration>()
            .Add<SystemPowerEventsObserver>()
            .Add<ConnectionEventsObserver>()
            .Add<ActiveOsTimeCalculatingService>()
            .Add<ConnectionTimeCalculatingService>()
            .Add<RealDateTimeProvider>()
            // AuditPublisher: absent from the repo and nothing consumes its AuditCalculationsMessage
            .Add<AuditEventLogReader>()
            .Add<OsInfo>()
            .Add<BIOSInfo>()
            .Add<DateTimeParser>()
            .Add<RemoteFormatDateTimeParser>()
            .Add<AuditEventLogReaderFactory>();

        // Each decorator wraps the repository registered for its interface, so callers resolving
        // IAuditCalculationsRepository or IAuditEventsRepository receive the decorator rather than
        // the repository itself.
        builder.RegisterDecorator(typeof(AuditCalculationsRepositoryDecorator), typeof(IAuditCalculationsRepository));
        builder.RegisterDecorator(typeof(AuditEventsRepositoryDecorator), typeof(IAuditEventsRepository));
    }
}
