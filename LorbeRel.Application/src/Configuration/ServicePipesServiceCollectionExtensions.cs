using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Server;
using LorbeRel.Application.Services.Service;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Session;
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
            .AddSingleton<ISessionManagerClient, SessionManagerClient>();
}
