/*
 * Public entry module that installs the seven configuration modules through the shared Modules()
 * builder, so a host registers the whole threat protection UI by adding only this module.
 */
using Autofac;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Configuration;

public class ThreatProtectionModule : Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Modules()
            .Add<InfrastructureModule>()
            .Add<ViewModelModule>()
            .Add<ServicesModule>()
            .Add<GrpcClientModule>()
            .Add<AnalyticsModule>()
            .Add<LeapOnboardingModule>()
            .Add<ProductHubModule>();
    }
}
