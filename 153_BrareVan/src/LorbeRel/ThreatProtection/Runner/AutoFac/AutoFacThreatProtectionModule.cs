/*
 * Registers the threat protection runner in Autofac: three gRPC types as pipe servers, the pubsub
 * module, and a chain of concrete types paired with interfaces as singletons.
 */
using Autofac;
using BrareVan.CaldeTo.Utils;
using BrareVan.CaldeTo.Utils.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
using BrareVan.LorbeRel.ThreatProtection.Runner.WinDivert;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac;

public class AutoFacThreatProtectionModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);
        // Exposes the runner, firewall and WinDivert servers through the pipe server registrations
        // so local callers can reach them.
        builder.PipeServers().Add<ThreatProtectionGrpc>().Add<ThreatProtectionWfpGrpc>().Add<ThreatProtectionWinDivertGrpc>();
        // Registering AutoFacPubsubModule here adds its registrations to the same container
        // builder.
        builder.RegisterModule<AutoFacPubsubModule>();

        // Each Add names a concrete type first, then the interfaces it is paired with.
        builder.Singletons()
            .Add<ThreatProtectionWindowsService, IThreatProtectionWindowsService>()
            .Add<ServiceControl, IServiceControl>()
            .Add<ThreatProtectionWfpControl, IThreatProtectionWfpControl, IBeforeShutdown>()
            .Add<ThreatProtectionWinDivertControl, IThreatProtectionWinDivertControl>()
            .Add<LorbeRelWinDivertLocator, ILorbeRelWinDivertLocator>()
            .Add<WinDivertLocator, IWinDivertLocator>()
            .Add<InstanceSafeWinDivertInteractor, IInstanceSafeWinDivertInteractor>()
            .Add<RegistryInteractor, IRegistryInteractor>()
            .Add<IoInteractor, IIOInteractor>()
            .Add<ServiceInteractor, IServiceInteractor>();
    }
}
