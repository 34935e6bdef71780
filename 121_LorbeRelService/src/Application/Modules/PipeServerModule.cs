using Autofac;
using BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Service.Actions;
using LorbeRel.Service.CurrentProcessDiagnostics;
using LorbeRel.Service.SelfHealing;
using LorbeRel.Service.Events;
using LorbeRel.Service.Session;
using LorbeRel.Service.ServiceInfo;
using LorbeRel.Service.ServiceChannelStatus;
using LorbeRel.Service.Lifetime;
using LorbeRel.Service.Meshnet;
using LorbeRel.Service.NetworkAdapter;
using LorbeRel.Service.Restart;
using LorbeRel.Service.SettingsService;
using LorbeRel.Service.SplitTunneling;
using LorbeRel.Service.Testing;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

/// <summary>
/// Autofac module that pulls in the threat-protection registrations, registers the classes served
/// over the pipe server, and adds two handlers that must exist from startup.
/// </summary>
internal class PipeServerModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Adds every registration from the threat-protection module to this container.
        builder.RegisterModule<AutoFacThreatProtectionModule>();

        // PipeServer
        builder.PipeServers()
            .Add<WinServiceActionsGrpc>()
            .Add<WinServiceRestartGrpc>()
            .Add<SplitTunnelingGrpc>()
            .Add<NetworkAdapterTypeInformationGrpc>()
            .Add<ServiceVersionInformationGrpc>()
            .Add<ServiceCrashSimulatorGrpc>()
            .Add<ServiceChannelStatusManagerGrpc>()
            .Add<WinServiceSettingsGrpc>()
            .Add<WinServiceEventsGrpc>()
            .Add<WinServiceSessionGrpc>()
            .Add<ProcessDiagnosticsRetrieverGrpc>()
            .Add<SelfHealingGrpc>()
            .Add<MeshnetGetDebugStatsGrpc>();

        // AutoActivate makes Autofac build this singleton when the container is built rather than
        // on first resolve, so it exists even if nothing ever requests it.
        builder.RegisterType<ServiceChannelQueryHandler>()
            .AutoActivate()
            .SingleInstance();

        // Uses the same pattern: one instance, created at container build time without being
        // resolved by anyone.
        builder.RegisterType<ServiceLifetimeHandler>()
            .AutoActivate()
            .SingleInstance();
    }
}
