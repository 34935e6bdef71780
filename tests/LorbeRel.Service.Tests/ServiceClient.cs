using BrareVan.Communication.Pipes.Encryption;
using LorbeRel.Service.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ThreatProtection.Contracts;

namespace LorbeRel.Service.Tests;

// It shares the service's key storage, since both live in this process. The caller starts its PipeHost.
internal static class ServiceClient
{
    public static ServiceProvider Create(MelranexContainer service, string appPipe, Action<IServiceCollection>? configure = null)
    {
        var services = PipeEndpoint.Create(service.Resolve<IKeyStorage>(), appPipe, PipeServerNames.WindowsServiceServerBaseName);
        configure?.Invoke(services);
        return services.BuildServiceProvider();
    }
}
