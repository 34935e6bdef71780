using Autofac;
using BrareVan.Communication.Ipc.Discovery.Discovery;
using BrareVan.Communication.Ipc.Discovery.PubSub;

namespace BrareVan.Communication.Ipc.Discovery.Autofac;

/// <summary>Register core functionality for discovery (e.g. <see cref="IPipeDiscovery"/> and
/// <see cref="PubSubHost"/>.</summary>
public class IpcDiscoveryModule : Module
{
    /// <inheritdoc/>
    protected override void Load(ContainerBuilder builder)
    {
        // Discovery is registered as a single instance so that every consumer sees the same set of
        // channels and events.
        base.Load(builder);
        builder.RegisterType<PipeDiscovery>().As<IPipeDiscovery>().SingleInstance();
        // The PubSub host is exposed under all of its interfaces, and all of them resolve to the
        // same single instance.
        builder.RegisterType<PubSubHost>().AsImplementedInterfaces().SingleInstance();
    }
}
