using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Services.Service;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.KillSwitch;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Session;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.EventSourcing;
using Microsoft.Extensions.DependencyInjection;
using ThreatProtection.Contracts;

namespace LorbeRel.Application.Configuration;

public static class ServicePipesServiceCollectionExtensions
{
    /// <summary>
    /// The app's pipes (served under the name both services observe) to the VPN and Threat Protection services (events, queries, commands; the
    /// PipeHost is started with the app) and the services that ask the VPN service through them.
    /// </summary>
    public static IServiceCollection AddServicePipes(this IServiceCollection services) =>
        services.AddPipeDefaultTrust()
            .AddPipes(new PipeServerSettings { ServerNamePublic = new PipePublicName(PipeServerNames.BridaLiaServerBaseName) },
                new PipeClientSettings
                {
                    PipeNamesObserved =
                    [
                        new PipePublicName(PipeServerNames.WindowsServiceServerBaseName),
                        new PipePublicName(PipeServerNames.ThreatProtectionServiceServerBaseName)
                    ]
                })
            .AddSingleton<IServiceHealthChecker, ServiceHealthChecker>()
            .AddSingleton<IAfterInit, ServiceStatusWatcher>()
            .AddSingleton<ISessionManagerClient, SessionManagerClient>()
            .AddSingleton<IEventSerializer, EventSerializer>()
            .AddSingleton<IEventSessionIdProvider, EventSessionIdProvider>()
            .AddSingleton<IMessagingBus, ServiceMessagingBus>()
            .AddSingleton<ServiceSettingsManager>()
            .AddSingleton<IServiceSettingsManager>(sp => sp.GetRequiredService<ServiceSettingsManager>())
            .AddSingleton<IKillSwitchSettingsManager>(sp => sp.GetRequiredService<ServiceSettingsManager>())
            .AddSingleton<KillSwitchSuspendService>()
            .AddSingleton<IKillSwitchSuspendService>(sp => sp.GetRequiredService<KillSwitchSuspendService>())
            .AddSingleton<IEventHandler<VpnConnectionStateChanged>>(sp => sp.GetRequiredService<KillSwitchSuspendService>());
}
