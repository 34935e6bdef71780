/*
 * Registers the product hub security suite cards with Autofac. The three card view models are
 * single shared instances, exposed as themselves and as every interface they implement, so
 * resolving by interface or by concrete type returns the same object.
 */
using Autofac;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ProductHub;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.ProductHub;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Configuration;

internal class ProductHubModule : Autofac.Module
{
    protected override void Load(Autofac.ContainerBuilder builder)
    {
        builder.RegisterType<DnsFilteringSecuritySuiteCardViewModel>()
            .SingleInstance()
            .AsSelf()
            .AsImplementedInterfaces();

        builder.RegisterType<DnsFilteringDashboardSecuritySuiteCardViewModel>()
            .SingleInstance()
            .AsSelf()
            .AsImplementedInterfaces();

        builder.RegisterType<ThreatProtectionSecuritySuiteCardViewModel>()
            .SingleInstance()
            .AsSelf()
            .AsImplementedInterfaces();

        builder.RegisterType<ThreatProtectionSecuritySuiteCardView>()
            .SingleInstance();

        // Unlike the single-instance threat protection card view above, this view is built fresh
        // on every resolve, so each consumer gets its own copy.
        builder.RegisterType<DnsFilteringSecuritySuiteCardView>()
            .InstancePerDependency();
    }
}
