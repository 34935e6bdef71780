/*
 * Registers two IFeatureConfig singletons from the injected factory, named for the "UserJourney"
 * and "ThreatProtection" areas. It also registers a ThreatProtectionFeatureConfig singleton built
 * on the ThreatProtection provider. With AsImplementedInterfaces each provider is also resolvable
 * without a name, and Autofac returns the last registration in that case.
 */
using Autofac;
using FeatureConfig.Abstractions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FeatureConfig
{
    internal class FeatureConfigModule: Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(c => c.Resolve<IFeatureConfigFactory>().Create("UserJourney"))
                .Named<IFeatureConfig>("UserJourneyConfigProvider")
                .AsImplementedInterfaces()
                .SingleInstance();
            
            builder.Register(c => c.Resolve<IFeatureConfigFactory>().Create("ThreatProtection"))
                .Named<IFeatureConfig>("ThreatProtectionConfigProvider")
                .AsImplementedInterfaces()
                .SingleInstance();
            
            // The name here must equal the one given at the registration above; a mismatch fails
            // only when Autofac resolves this service.
            builder.Register(c => new ThreatProtectionFeatureConfig(c.ResolveNamed<IFeatureConfig>("ThreatProtectionConfigProvider")))
                .AsImplementedInterfaces()
                .SingleInstance();
        }
    }
}
