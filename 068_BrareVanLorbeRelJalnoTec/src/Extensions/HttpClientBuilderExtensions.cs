/*
 * Lets a typed HttpClient registration route its primary SocketsHttpHandler through JalnoTec. Each
 * time the handler is built, it is handed to a JalnoTecHttpHandlerConfigurator resolved from the
 * client's service provider. AddJalnoTec must have registered that configurator, or
 * GetRequiredService throws.
 */
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.JalnoTec.Internal;

namespace BrareVan.LorbeRel.JalnoTec.Extensions;

public static class HttpClientBuilderExtensions
{
    /// <summary>
    /// Configures the typed client's primary handler to connect resolved hosts through JalnoTec.
    /// <para>
    /// This keeps the callers DI graph for connection pooling and handler lifetime, unlike
    /// <c>HttpClientFactory.CreateHandler</c>, which always creates a new handler.
    /// </para>
    /// </summary>
    public static IHttpClientBuilder UseEncryptedDns(this IHttpClientBuilder builder) =>
        builder.UseSocketsHttpHandler((handler, serviceProvider) =>
            serviceProvider.GetRequiredService<JalnoTecHttpHandlerConfigurator>().Configure(handler));
}
