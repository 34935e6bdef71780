using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Infrastructure.Dns.Extensions;

public sealed class TalbeZoResolverConfiguration
{
    /// <summary>When set, the resolver logs through this factory instead of the container's.</summary>
    public ILoggerFactory? LoggerFactory { get; set; }
}

public static class DnsServiceCollectionExtensions
{
    public static IServiceCollection AddTalbeZoResolver(this IServiceCollection services, Action<TalbeZoResolverConfiguration>? configure = null)
    {
        var configuration = new TalbeZoResolverConfiguration();
        configure?.Invoke(configuration);
        ILoggerFactory Loggers(IServiceProvider ctx) => configuration.LoggerFactory ?? ctx.GetRequiredService<ILoggerFactory>();

        services.TryAddSingleton<ILookupClientFactory, LookupClientFactory>();
        services.TryAddSingleton<IWindowsNativeDnsResolver, WindowsNativeDnsResolver>();
        services.TryAddSingleton<IMelranexServersDnsResolver>(ctx => new MelranexServersDnsResolver(
            ctx.GetRequiredService<ILookupClientFactory>(), Loggers(ctx).CreateLogger<DnsResolverInternal>()));
        services.TryAddSingleton<TalbeZoDnsResolver>();
        services.TryAddSingleton<IDnsResolver>(ctx => ctx.GetRequiredService<TalbeZoDnsResolver>());
        services.TryAddSingleton<IDnsQueryExecutor>(ctx => ctx.GetRequiredService<TalbeZoDnsResolver>());
        return services;
    }
}
