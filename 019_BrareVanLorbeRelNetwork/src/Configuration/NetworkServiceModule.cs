/*
 * Registers the adapter-information getter and service, plus NetworkInterfaceFacade, each as a
 * single instance.
 */
using Autofac;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Network.Configuration;

public class NetworkServiceModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<NetworkAdapterInformationGetter>()
            .As<INetworkAdapterInformationGetter>()
            .SingleInstance();
        builder.RegisterType<NetworkAdapterInformationService>()
            .As<INetworkAdapterInformationService>()
            .SingleInstance();

        // This type is resolvable only through its interfaces, never by its concrete type.
        builder.RegisterType<NetworkInterfaceFacade>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }
}
