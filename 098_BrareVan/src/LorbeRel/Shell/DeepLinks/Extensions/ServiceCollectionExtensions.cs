using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.DeepLinks.Handlers;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Messages.DeepLink;

namespace BrareVan.LorbeRel.Shell.DeepLinks.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers the deep link pipeline. The waiter is a singleton, so every transient initiator
    /// waits on the same gate, and Release from anywhere unblocks all pending links.
    /// </summary>
    public static IServiceCollection AddDeepLinks(this IServiceCollection services)
        => services
            .AddSingleton<IAppReadyWaiter, AppReadyWaiter>()
            .AddTransient<IEventHandler<DeepLinkCalled>, DeepLinkProcessingInitiator>()
            .AddTransient<IOnInvokeWithArgs, DeepLinkArgumentsHandler>()
            .AddTransient<DeepLinkProcessor>()
            .AddDefaultHandlers();

    private static IServiceCollection AddDefaultHandlers(this IServiceCollection services)
        => services
            .AddDeepLink<DefaultDeeplinkActionHandler>(string.Empty)
            .AddDeepLink<DefaultDeeplinkActionHandler>("open_app");
}
