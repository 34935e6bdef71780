using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.Server;
using Microsoft.Extensions.DependencyInjection;

/// <summary>A process's pipes as the programs add them: it serves <paramref name="name"/> and observes <paramref name="observed"/>.</summary>
internal static class PipeEndpoint
{
    public static IServiceCollection Create(IKeyStorage keys, string name, string observed) => new ServiceCollection()
        .AddLogging()
        .AddPipeDefaultTrust()
        .AddPipes(new PipeServerSettings { ServerNamePublic = new PipePublicName(name) },
            new PipeClientSettings { PipeNamesObserved = [new PipePublicName(observed)] })
        .AddSingleton(keys);
}
