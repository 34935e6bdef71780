using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.Http.Configuration;

namespace BrareVan.LorbeRel.Infrastructure.Http.Extensions;

/// <summary>
/// The form of AddHttpProcessor the VPN service calls: the HTTP config plus the DNS resolution options.
/// </summary>
public static class HttpProcessorDnsExtensions
{
    public static IServiceCollection AddHttpProcessor(this IServiceCollection services, Action<HttpConfig> configure, Action<DnsConfig> configureDns)
    {
        services.Configure(configureDns);
        return services.AddHttpProcessor(configure);
    }
}
