/*
 * Registers the network services, connectivity checks and WLAN and adapter helpers with Autofac,
 * each as a single instance, so every consumer gets the same object for a service. The four
 * connectivity checks are all registered as IConnectivityCheck, so resolving
 * IEnumerable<IConnectivityCheck> gives every one of them. MelranexEndpointCheck is also reachable
 * through its own interface, and that path returns the same object. ValsaLiaScanner is created as
 * soon as the container is built, even if nothing asks for it.
 */
using Autofac;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.Network.AppCapabilities;
using BrareVan.LorbeRel.Network.Contracts;
using BrareVan.LorbeRel.Network.Contracts.AppCapabilities;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using BrareVan.LorbeRel.Network.Contracts.WifiScanner;
using BrareVan.LorbeRel.Network.ConnectivityChecks;
using BrareVan.LorbeRel.Network.CurrentNetwork;
using BrareVan.LorbeRel.Network.WifiScanner;
using BrareVan.LorbeRel.WifiSec.WlanAPI;

namespace BrareVan.LorbeRel.Network.Configuration;

public class NetworkAppModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // The class name is written in full because the namespace has the same name.
        // AsImplementedInterfaces exposes it under every interface it implements, and
        // SingleInstance makes all of those return one shared object.
        builder.RegisterType<CurrentNetwork.CurrentNetwork>()
            .As<ICurrentNetwork>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<NetworkScanner>()
            .As<INetworkScanner>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // AutoActivate builds this when the container is built. Because of AsSelf, it can be
        // resolved only by its concrete type.
        builder.RegisterType<ValsaLiaScanner>()
            .AsSelf()
            .AutoActivate()
            .SingleInstance();

        builder.RegisterType<InternetConnectivityService>()
            .As<IInternetConnectivityService>()
            .SingleInstance();

        // Registered twice so IMelranexEndpointCheck and the IConnectivityCheck collection share
        // one singleton.
        builder.RegisterType<MelranexEndpointCheck>()
            .As<IMelranexEndpointCheck>()
            .As<IConnectivityCheck>()
            .SingleInstance();
        // Each further IConnectivityCheck registration adds to the collection. A plain single
        // IConnectivityCheck resolves to the last registration, PingCheck.
        builder.RegisterType<ThirdPartyUrlCheck>()
            .As<IConnectivityCheck>()
            .SingleInstance();
        builder.RegisterType<ThirdPartyUrlWithTalbeZoCheck>()
            .As<IConnectivityCheck>()
            .SingleInstance();
        builder.RegisterType<PingCheck>()
            .As<IConnectivityCheck>()
            .SingleInstance();

        // NetworkServiceModule registers these two types as well. If both modules are loaded into
        // one builder, whichever loads later becomes the default.
        builder.RegisterType<NetworkAdapterInformationGetter>()
            .As<INetworkAdapterInformationGetter>()
            .SingleInstance();
        builder.RegisterType<NetworkAdapterInformationService>()
            .As<INetworkAdapterInformationService>()
            .SingleInstance();

        builder.RegisterType<ProbingInternetConnectivityService>()
            .As<IProbingInternetConnectivityService>().SingleInstance();

        builder.RegisterType<WlanPInvokeWrapper>()
            .As<IWlanPInvokeWrapper>()
            .SingleInstance();
        builder.RegisterType<WiFiScanner>()
            .As<IWiFiScanner>()
            .SingleInstance();

        // The OS side of the adapters (004) that the scanners and the adapter service read; the app
        // registers it nowhere else.
        builder.RegisterType<NetworkInterfaceProvider>().As<INetworkInterfaceProvider>().SingleInstance();
        builder.RegisterType<NetworkInterfaceRepository>().As<INetworkInterfaceRepository>().SingleInstance();
        builder.RegisterType<MainAdapterInformationProvider>().As<IMainAdapterInformationProvider>().SingleInstance();
        builder.RegisterType<VpnAdapterInformationProvider>().As<IVpnAdapterInformationProvider>().SingleInstance();

        // Like CurrentNetwork, this one object serves IWiFiCapabilityFacade and every other
        // interface it implements.
        builder.RegisterType<WiFiCapabilityFacade>()
            .As<IWiFiCapabilityFacade>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }
}
