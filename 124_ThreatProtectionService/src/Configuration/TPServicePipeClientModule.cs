/*
 * Adds one Autofac registration that maps the IPC client interface to its concrete type.
 */
using Autofac;
using ThreatProtectionService.Api.Ipc;
using ThreatProtectionService.Core.Interfaces.FileScanner;

namespace ThreatProtectionService.Configuration;

internal sealed class TPServicePipeClientModule : Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        // SingleInstance makes every resolve in this container share one client.
        builder.RegisterType<FileProtectionEventsIpcClient>()
            .As<IFileProtectionEventsIpcClient>().SingleInstance();
    }
}
