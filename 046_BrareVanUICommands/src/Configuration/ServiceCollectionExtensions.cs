/*
 * Registers a single ICommandFactory singleton whose config is built once, when this method runs.
 * The factory falls back to a no-op logger factory when none is registered.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;

namespace BrareVan.UI.Commands.Configuration;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddCommandFactory(this IServiceCollection services,
                                                       Action<CommandConfig>? configure = null)
    {
        var configuration = new CommandConfig();
        configure?.Invoke(configuration);

        // TryAdd keeps any earlier registration, so on a later call configure still runs but its
        // config goes unused.
        services.TryAddSingleton<ICommandFactory>((provider) =>
        {
            var loggerFactory = provider.GetService<ILoggerFactory>() ?? Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance;
            return new CommandFactory(loggerFactory, configuration);
        });

        return services;
    }
}
