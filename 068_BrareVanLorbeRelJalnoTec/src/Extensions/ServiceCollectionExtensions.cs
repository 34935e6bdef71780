/*
 * Registers the encrypted DNS options and services in dependency injection, and lets callers swap
 * the certificate validator and the reporter. AddJalnoTec binds EncryptedDnsConfig, normalizes it
 * in a post-configure step after the configure actions, and registers the native runtime, gate,
 * API, resolver and connector. The replace methods first remove every earlier registration, so
 * they work whether called before or after AddJalnoTec.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.LorbeRel.JalnoTec.Audit;
using BrareVan.LorbeRel.JalnoTec.Certificates;
using BrareVan.LorbeRel.JalnoTec.Configuration;
using BrareVan.LorbeRel.JalnoTec.Internal;

namespace BrareVan.LorbeRel.JalnoTec.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Clamp uses these bounds: timeouts stay within 1 ms to 1 hour, and cache TTLs within 1 ms to
    /// 7 days.
    /// </summary>
    private static readonly TimeSpan _minTimeout = TimeSpan.FromMilliseconds(1);
    private static readonly TimeSpan _maxTimeout = TimeSpan.FromHours(1);
    private static readonly TimeSpan _maxDnsCacheTtl = TimeSpan.FromDays(7);

    public static IServiceCollection AddJalnoTec(this IServiceCollection services)
    {
        services
            .AddOptions<EncryptedDnsConfig>()
            .BindConfiguration(EncryptedDnsConfig.SectionName)
            .PostConfigure(NormalizeEncryptedDnsConfig);

        // TryAdd keeps any TimeProvider, reporter or validator the caller registered earlier, so
        // these defaults only fill gaps.
        services.TryAddSingleton(TimeProvider.System);
        services.TryAddSingleton<IEncryptedDnsReporter, DefaultEncryptedDnsReporter>();
        services.TryAddScoped<IPeerCertificateValidator, AcceptAllPeerCertificateValidator>();

        // Chooses NativeJalnoTec when the "jalnotec" native library loads relative to this
        // assembly, otherwise SystemJalnoTec. The probe runs once, when the singleton is first
        // resolved.
        return services
            .AddSingleton<INativeJalnoTec>(_ => System.Runtime.InteropServices.NativeLibrary.TryLoad("jalnotec", typeof(NativeJalnoTec).Assembly, null, out nint _)
                ? new NativeJalnoTec()
                : new SystemJalnoTec())
            .AddSingleton<IJalnoTecRuntime, JalnoTecRuntime>()
            .AddSingleton<IJalnoTecGate, JalnoTecGate>()
            .AddSingleton<IJalnoTecApi, JalnoTecApi>()
            .AddSingleton<IEncryptedDnsResolver, EncryptedDnsResolver>()
            .AddScoped<IJalnoTecConnector, JalnoTecConnector>()
            .AddTransient<JalnoTecHttpHandlerConfigurator>();
    }

    private static void NormalizeEncryptedDnsConfig(EncryptedDnsConfig config)
    {
        config.DohTimeout = Clamp(config.DohTimeout, _maxTimeout);
        config.ConnectTimeout = Clamp(config.ConnectTimeout, _maxTimeout);
        config.ConnectBudget = Clamp(config.ConnectBudget, _maxTimeout);
        // Uses the budget after it has been clamped: a ConnectTimeout of 30 s with a ConnectBudget
        // of 12 s ends as 12 s.
        config.ConnectTimeout = Min(config.ConnectTimeout, config.ConnectBudget);
        config.ReadTimeout = Clamp(config.ReadTimeout, _maxTimeout);
        config.WriteTimeout = Clamp(config.WriteTimeout, _maxTimeout);
        config.DnsCacheMinTtl = Clamp(config.DnsCacheMinTtl, _maxDnsCacheTtl);
        // Clamps the maximum TTL to 7 days, then raises it to the minimum if it is lower: a
        // minimum of 2 min and a maximum of 1 min give a maximum of 2 min.
        config.DnsCacheMaxTtl = Max(Clamp(config.DnsCacheMaxTtl, _maxDnsCacheTtl), config.DnsCacheMinTtl);
        // Zero or negative counts become 1.
        config.DnsCacheCapacity = Math.Max(1, config.DnsCacheCapacity);
        config.BreakerFailureThreshold = Math.Max(1, config.BreakerFailureThreshold);
        config.BreakerCooldown = Clamp(config.BreakerCooldown, _maxTimeout);
        config.PooledConnectionIdleTimeout = Clamp(config.PooledConnectionIdleTimeout, _maxTimeout);
        config.PooledConnectionLifetime = Clamp(config.PooledConnectionLifetime, _maxTimeout);
        config.MaxConnectionsPerServer = Math.Max(1, config.MaxConnectionsPerServer);
    }

    /// <summary>
    /// Zero or negative values become 1 ms, and a value of 2 hours becomes max. Working in ticks
    /// keeps sub-millisecond precision.
    /// </summary>
    private static TimeSpan Clamp(TimeSpan value, TimeSpan max) =>
        TimeSpan.FromTicks(Math.Clamp(value.Ticks, _minTimeout.Ticks, max.Ticks));

    private static TimeSpan Min(TimeSpan left, TimeSpan right) => left < right ? left : right;

    private static TimeSpan Max(TimeSpan left, TimeSpan right) => left > right ? left : right;

    /// <summary>
    /// Replaces the default accept all certificate validator with a custom scoped implementation.
    /// </summary>
    public static IServiceCollection AddPeerCertificateValidator<T>(this IServiceCollection services)
        where T : class, IPeerCertificateValidator
    {
        // Removing first replaces the default AcceptAllPeerCertificateValidator, or any earlier
        // custom one, whatever the call order relative to AddJalnoTec.
        services.RemoveAll<IPeerCertificateValidator>();
        return services.AddScoped<IPeerCertificateValidator, T>();
    }

    public static IServiceCollection
        AddPeerCertificateValidator(this IServiceCollection services,
            Func<IServiceProvider, IPeerCertificateValidator> factory)
    {
        services.RemoveAll<IPeerCertificateValidator>();
        return services.AddScoped(factory);
    }

    public static IServiceCollection AddEncryptedDnsReporter<T>(this IServiceCollection services)
        where T : class, IEncryptedDnsReporter
    {
        services.RemoveAll<IEncryptedDnsReporter>();
        // The reporter is registered as a singleton, unlike the scoped validator.
        return services.AddSingleton<IEncryptedDnsReporter, T>();
    }

    public static IServiceCollection
        AddEncryptedDnsReporter(this IServiceCollection services, Func<IServiceProvider, IEncryptedDnsReporter> factory)
    {
        services.RemoveAll<IEncryptedDnsReporter>();
        return services.AddSingleton(factory);
    }
}
