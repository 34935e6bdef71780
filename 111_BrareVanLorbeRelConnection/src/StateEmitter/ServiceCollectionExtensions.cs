/*
 * Registers StateEmitter as scoped, giving one instance per service scope.
 */
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Connection.StateEmitter;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddStateEmitter(this IServiceCollection services)
    => services.AddScoped<IStateEmitter, StateEmitter>();
}
