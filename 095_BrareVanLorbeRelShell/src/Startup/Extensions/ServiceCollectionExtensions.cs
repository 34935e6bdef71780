/*
 * Registers the startup view processor and the completion waiter as singletons, so every flow
 * shares one processor and its current cancellation source. It also hands StartupFlowOptions and
 * its section name to BindOptions.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using BrareVan.LorbeRel.Shell.Startup.Config;

namespace BrareVan.LorbeRel.Shell.Startup.Extensions;

internal static class ServiceCollectionExtensions
{
    public static IServiceCollection AddStartupViewProcessor(this IServiceCollection services)
    {
        return services
            .AddSingleton<IStartupViewProcessor, StartupViewProcessor>()
            .AddSingleton<IHandlerCompletionWaiter, HandlerCompletionWaiter>()
            .BindOptions<StartupFlowOptions>(StartupFlowOptions.SectionName);
    }
}
