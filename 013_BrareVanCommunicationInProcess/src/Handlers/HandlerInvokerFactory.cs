using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess.Handlers;

namespace BrareVan.Communication.InProcess.Handlers;

/// <summary>
/// Factory for <see cref="IHandlerInvoker"/> implementations
/// </summary>
internal static class HandlerInvokerFactory
{
    /// <summary>
    /// Create invoker with decorators applied based on <see cref="MessageQueueConfiguration"/>
    /// </summary>
    /// <param name="provider">Service provider</param>
    /// <param name="configuration">Queue configuration</param>
    /// <returns>Handler invoker implementation with required decorators</returns>
    public static IHandlerInvoker Create(
        IServiceProvider provider,
        MessageQueueConfiguration configuration)
    {
        // Order matters: retries wrap the synchronization context step, so each retry posts to the
        // context again.
        IHandlerInvoker invoker = ActivatorUtilities.CreateInstance<HandlerInvoker>(provider);

        if (configuration.SynchronizationContextAccessor != null)
        {
            invoker = ActivatorUtilities.CreateInstance<SynchronizationContextHandlerInvoker>(
                provider,
                invoker,
                configuration.SynchronizationContextAccessor);
        }

        // The retrying invoker is always applied; with zero retries it runs a single attempt.
        return ActivatorUtilities.CreateInstance<RetryingHandlerInvoker>(provider, configuration.Retries, invoker);
    }
}
