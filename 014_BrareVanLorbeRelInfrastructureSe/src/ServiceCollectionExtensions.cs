/*
 * Registers JsonSerializer as the singleton IJsonSerializer, so the container shares one instance.
 */
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.Serialization;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddSerialization(this IServiceCollection services)
    {
        return services.AddSingleton<IJsonSerializer, JsonSerializer>();
    }
}
