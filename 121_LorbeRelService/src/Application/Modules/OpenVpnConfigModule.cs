/*
 * Registers the OpenVPN side of the service: TAP and DCO adapter and driver installers, adapter
 * helpers, config and argument validators, and the OpenVPN process harness and driver. It also
 * registers a TCP management client wrapped in logging and resilience decorators. The options
 * provider's result is registered directly, so code can resolve the options object without calling
 * the provider itself.
 */
using Autofac;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.Connection.OpenVpn.Management;
using BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;
using LorbeRel.Infrastructure.OpenVpnAdapters;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.Utils.Drivers.Extensions.Autofac;
using LorbeRel.Service.OpenVpn;
// The validators and the error parser stand in 073 (the OpenVPN provider), against its own interfaces.
using OpenVpnConfigSecurityValidator = BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation.OpenVpnConfigSecurityValidator;
using IOpenVpnConfigSecurityValidator = BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces.IOpenVpnConfigSecurityValidator;
using OpenVpnInputArgsValidator = BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation.OpenVpnInputArgsValidator;
using IOpenVpnInputArgsValidator = BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces.IOpenVpnInputArgsValidator;
using ManagementStreamErrorsParser = BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation.ManagementStreamErrorsParser;
using IManagementStreamErrorsParser = BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces.IManagementStreamErrorsParser;

namespace LorbeRel.Service.Application.Modules;

/// <summary>
/// AutoFac configuration for OpenVPN services.
/// </summary>
internal class OpenVpnConfigModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        // TapInitializer and the three installers below are transient, registered only as their
        // own type, with isAutoActivated set.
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

        // Each validator, the error parser and the management pieces are one shared instance per
        // container.
        builder.Singletons()
            .Add<OpenVpnConfigSecurityValidator, IOpenVpnConfigSecurityValidator>()
            .Add<OpenVpnInputArgsValidator, IOpenVpnInputArgsValidator>()
            .Add<OpenVpnProcessHarness, IOpenVpnProcessHarness>()
            .Add<TcpManagementClient, IManagementStream>()
            .Add<OpenVpnOptionsProvider, IOpenVpnOptionsProvider>()
            .Add<ManagementStreamErrorsParser, IManagementStreamErrorsParser>()
            .Add<ManagementInterfaceDriver, IManagementInterfaceDriver>()
            .Add<OpenVpnDriver, IOpenVpnDriver>();
        // The legacy OpenVPN manager (041's ConnectionModule) takes the options without a password-protected management.
        builder.Register(c => c.Resolve<IOpenVpnOptionsProvider>().GetOptions(false)).SingleInstance();

        builder.AddDriverInstaller();

        // Autofac applies decorators in registration order. Resolving IManagementStream therefore
        // yields ResilientTcpManagementClient wrapping LoggingTcpManagementClient, which wraps
        // TcpManagementClient. Swapping these two lines swaps the layers.
        builder.RegisterDecorator<LoggingTcpManagementClient, IManagementStream>();
        builder.RegisterDecorator<ResilientTcpManagementClient, IManagementStream>();
    }
}
