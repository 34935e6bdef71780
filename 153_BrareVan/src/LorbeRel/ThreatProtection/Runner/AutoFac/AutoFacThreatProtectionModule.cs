using Autofac;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac;

public class AutoFacThreatProtectionModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);
        // Exposes ThreatProtectionGrpc through the pipe server registrations so local callers can
        // reach it.
        builder.PipeServers().Add<ThreatProtectionGrpc>();
        builder.RegisterModule<AutoFacPubsubModule>();

        // Each service is resolved through its interface, and every resolve shares one instance
        // for the container's lifetime.
        builder.Singletons()
            .Add<ThreatProtectionWindowsService, IThreatProtectionWindowsService>()
            .Add<ServiceControl, IServiceControl>();
    }
}
