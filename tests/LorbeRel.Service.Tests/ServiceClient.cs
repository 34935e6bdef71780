using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.Server;
using LorbeRel.Service.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ThreatProtection.Contracts;

namespace LorbeRel.Service.Tests;

// It shares the service's key storage, since both live in this process. The caller starts its PipeHost.
internal static class ServiceClient
{
    public static ServiceProvider Create(MelranexContainer service, string appPipe, Action<IServiceCollection>? configure = null)
    {
        var services = new ServiceCollection().AddLogging().AddPipeDefaultTrust()
            .AddPipes(new PipeServerSettings { ServerNamePublic = new PipePublicName(appPipe) },
                new PipeClientSettings { PipeNamesObserved = [new PipePublicName(PipeServerNames.WindowsServiceServerBaseName)] })
            .AddSingleton(service.Resolve<IKeyStorage>());
        configure?.Invoke(services);
        return services.BuildServiceProvider();
    }
}
