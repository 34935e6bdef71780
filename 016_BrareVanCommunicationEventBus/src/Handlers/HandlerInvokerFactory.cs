/*
 * Builds the invoker chain for handlers. The basic HandlerInvoker is optionally wrapped so that
 * calls run on a SynchronizationContext, and the result is always wrapped outermost by a retrying
 * invoker.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.EventBus.Processing;

namespace BrareVan.Communication.EventBus.Handlers;

internal static class HandlerInvokerFactory
{
    public static IHandlerInvoker Create(IServiceProvider provider,
        MessageQueueConfiguration configuration)
    {
        IHandlerInvoker invoker = ActivatorUtilities.CreateInstance<HandlerInvoker>(provider);

        if (configuration.SynchronizationContextAccessor is not null)
        {
            invoker = ActivatorUtilities
                .CreateInstance<SynchronizationContextHandlerInvoker>(provider,
                    invoker,
                    configuration.SynchronizationContextAccessor);
        }

        // Retry sits outside the context wrapper, so every retry attempt is posted to the
        // synchronization context again.
        return ActivatorUtilities
            .CreateInstance<RetryingHandlerInvoker>(provider,
                configuration.Retries,
                invoker);
    }
}
