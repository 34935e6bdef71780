/*
 * Wires up crash reporting. It registers collectors for memory, recent interactions, connection
 * context and additional info, plus the error handler settings and a message sanitizer. The
 * Bugsnag client, the hub and the in-process reporter are also registered, each bound to the
 * interface its consumers resolve.
 */
using Autofac;
using BrareVan.ErrorDrain;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.InProcess;
using BrareVan.Liberation.OS.Hardware;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;
using LorbeRel.Service.Logging;
using LorbeRel.Service.Settings.ErrorHandler;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

internal class CrashReportingModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        // Each registration here is one shared instance. The two with registerAsSelf can also be
        // resolved by their concrete type, not only through the interface.
        builder.Singletons()
            .Add<MemoryInfoRetriever, IMemoryInfoRetriever>()
            .Add<ServiceCrashReporter, IMandatoryAdditionalInfoProvider>()
            .Add<ServiceRecentInteractionsProvider, IRecentInteractionsProvider>(registerAsSelf: true)
            .Add<ServiceErrorHandlerSettings, IErrorHandlerSettings>()
            .Add<AdditionalInfoCollector, IAdditionalInfoCollector>()
            .Add<BugsnagCrashReporting, ICrashReportingClient>(registerAsSelf: true)
            .Add<FeatureLookup, IExceptionFeature>()
            .Add<CrashReportingHub, ICrashReporting>()
            .Add<InProcessCrashReporter, ICrashReporter>()
            .Add<ConnectionContextProvider, IConnectionContextProvider>();

        // This is transient, so each consumer gets its own sanitizer instance.
        builder.Transients()
            .Add<ExceptionMessageSanitizer, IExceptionMessageSanitizer>();
    }
}
