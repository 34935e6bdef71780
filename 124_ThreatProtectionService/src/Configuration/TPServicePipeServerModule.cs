/*
 * Registers the pipe-server IPC components with Autofac, each as one shared instance. Those marked
 * AutoActivate are built as soon as the container is built; WebProtectionIpc and WinServiceManager
 * are resolvable only through their interfaces and are created when something resolves them.
 */
using Autofac;
using ThreatProtectionService.Api.Ipc;
 
namespace ThreatProtectionService.Configuration
{
    internal sealed class TPServicePipeServerModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<VulnerabilityDetection>().AutoActivate().SingleInstance();

            builder.RegisterType<FileProtectionIpc>().SingleInstance().AutoActivate();
            builder.RegisterType<Settings>().AutoActivate().SingleInstance();
            builder.RegisterType<WebProtectionIpc>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<Utilities>().AutoActivate().SingleInstance();
            builder.RegisterType<WinServiceManager>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
