/*
 * Autofac module that registers ContainerView through the Singletons() registration helper.
 */
using Autofac;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Main;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Configuration;

internal class ThreatProtectionAdapterModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons().Add<ContainerView>();
    }
}
