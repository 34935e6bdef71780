/*
 * Registers the CalroRio services through AddCalroRioToAutoFac, a WinTunInstaller created anew on
 * each resolve, and one shared CalroRioConfig served as IVpnConfig.
 */
using Autofac;
using BrareVan.LorbeRel.Connection.CalroRio;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.CalroRio;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.CalroRio.RegisterIoc;

namespace LorbeRel.Service.Application.Modules;

public class CalroRioModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.AddCalroRioToAutoFac();
        builder.Transients()
            .Add<WinTunInstaller>();

        // There is one instance per container, so every IVpnConfig consumer sees the same config
        // object.
        builder.Singletons()
            .Add<CalroRioConfig, IVpnConfig>();
    }
}
