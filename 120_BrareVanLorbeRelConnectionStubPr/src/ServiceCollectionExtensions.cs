/*
 * Registers the stub provider for dependency injection by pairing StubConnectionProvider with
 * StubConfiguration in one generic AddProvider call, and returns the same collection for chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts.Providers;

namespace BrareVan.LorbeRel.Connection.StubProvider;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddStubProvider(
        this IServiceCollection serviceCollection)
    {
        return serviceCollection
            .AddProvider<StubConnectionProvider, StubConfiguration>();
    }
}
