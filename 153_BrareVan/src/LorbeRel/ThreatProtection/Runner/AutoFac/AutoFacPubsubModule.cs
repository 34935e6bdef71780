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
        // Both are single instances. The resolver scans this module's assembly and the runner's,
        // where the handlers are.
        builder.Singletons()
            .Add<MessagingInitializer, IMessagingInitializer>()
            .Add<TpTypeResolver>(ctx => new TpTypeResolver([Assembly.GetExecutingAssembly(), typeof(ThreatProtectionWindowsService).Assembly]));
    }
}
