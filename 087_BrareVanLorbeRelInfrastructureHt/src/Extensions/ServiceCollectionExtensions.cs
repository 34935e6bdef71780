/*
 * Registers RemoteHttpClient as one shared IHttpRequestClient instance, so IQuerySource and its
 * logger must also be resolvable.
 */
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.Http.Client.Extensions;
public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddHttpProcessor(this IServiceCollection services)
    {
        return services.AddSingleton<IHttpRequestClient, RemoteHttpClient>();
    }
}
