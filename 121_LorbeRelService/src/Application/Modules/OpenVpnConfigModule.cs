using Autofac;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.Connection.OpenVpn.Management;
using BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;
using LorbeRel.Infrastructure.OpenVpnAdapters;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.Utils.Drivers.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

/// <summary>
/// AutoFac configuration for OpenVPN services.
/// </summary>
internal class OpenVpnConfigModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        // Auto-activated registrations are built once when the container is built, so their
        // constructors run at startup even though nothing resolves them.
        builder.Transients()
            .Add<VpnAdapterInformationProvider, IVpnAdapterInformationProvider>()
            .Add<TapInitializer>(isAutoActivated: true);

        builder.Transients()
            .Add<TapAdapterInstaller>(isAutoActivated: true);

        builder.Transients()
            .Add<TapDriverInstaller>(isAutoActivated: true);

        builder.Transients()
            .Add<DcoAdapterInstaller>(isAutoActivated: true);

        builder.Transients()
            .Add<DcoDriverPathProvider, IDcoDriverPathProvider>()
            .Add<AdapterDuplicateAddressDetectionDisabler, IAdapterDuplicateAddressDetectionDisabler>();

        // Singletons, so the OpenVPN process harness and the management stream are shared by every
        // component that uses them.
        builder.Singletons()
            .Add<OpenVpnConfigSecurityValidator, IOpenVpnConfigSecurityValidator>()
            .Add<OpenVpnInputArgsValidator, IOpenVpnInputArgsValidator>()
            .Add<OpenVpnProcessHarness, IOpenVpnProcessHarness>()
            .Add<TcpManagementClient, IManagementStream>()
            .Add<OpenVpnOptionsProvider, IOpenVpnOptionsProvider>()
            .Add<ManagementStreamErrorsParser, IManagementStreamErrorsParser>()
            .Add<ManagementInterfaceDriver, IManagementInterfaceDriver>()
            .Add<OpenVpnDriver, IOpenVpnDriver>();

        builder.AddDriverInstaller();

        // Autofac applies decorators in the order they are registered, so the resilient client
        // wraps the logging client, which wraps TcpManagementClient.
        builder.RegisterDecorator<LoggingTcpManagementClient, IManagementStream>();
        builder.RegisterDecorator<ResilientTcpManagementClient, IManagementStream>();
    }
}
