using System.Reflection;
using Autofac;
using BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac.Wrappers;
using BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac.Wrappers.Types;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.PubSub;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac;

public class AutoFacPubsubModule : Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);
        // Both are single instances. The resolver scans only the assembly that holds this module,
        // so handlers defined elsewhere are never subscribed.
        builder.Singletons()
            .Add<MessagingInitializer, IMessagingInitializer>()
            .Add<TpTypeResolver>(ctx => new TpTypeResolver([Assembly.GetExecutingAssembly()]));
    }
}
