/*
 * Autofac module that registers the WinServiceManager IPC client, the WinServiceManager client and
 * ThreatProtectionProxyClient through the Singletons() helper.
 */
using Autofac;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients.Ipc;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Configuration;

internal class GrpcClientModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // The proxy client is registered by its concrete type with exposeDisposable set, while the
        // other two are resolved through their interfaces.
        builder.Singletons()
            .Add<WinServiceManagerIpcClient, IWinServiceManagerIpcClient>()
            .Add<WinServiceManagerClient, IWinServiceManagerClient>()
            .Add<ThreatProtectionProxyClient>(exposeDisposable: true);
    }
}
