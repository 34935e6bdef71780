using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using uniffi.vinis;

namespace BrareVan.LorbeRel.Infrastructure.Pdp.Extensions;

public static class PdpServiceCollectionExtensions
{
    /// <summary>
    /// The pin provider, unless one is registered already: the running app named in the
    /// melranex-agent header, pins kept in the library's memory cache, the system resolver.
    /// </summary>
    public static IServiceCollection AddPublicKeyPinProvider(this IServiceCollection services)
    {
        services.TryAddSingleton<IPublicKeyPinProvider>(_ => new PublicKeyPinProvider(new PdpOptions
        {
            AppName = Assembly.GetEntryAssembly()?.GetName().Name,
            Version = Assembly.GetEntryAssembly()?.GetName().Version?.ToString(),
            Cache = VinisMethods.NewMemoryCache()
        }, null));
        return services;
    }
}
