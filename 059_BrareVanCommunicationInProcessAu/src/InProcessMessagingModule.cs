/*
 * Wires in-process messaging into Autofac from a configuration captured at construction. A service
 * factory resolves types through the component context, and the dispatcher is built from the
 * configured synchronization context accessor. The mediator, facade and dispatcher are singletons,
 * while handler wrappers are created per resolve. Every notification handler gets a thread-aware
 * decorator, and logging decorators wrap the mediator and handler wrapper only when additional
 * logging is enabled.
 */
using System;
using Autofac;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess.Decorators;
using BrareVan.Communication.InProcess.Dispatcher;
using BrareVan.Communication.InProcess.Logging;

namespace BrareVan.Communication.InProcess.Autofac;

public class InProcessMessagingModule : Module
{
    private readonly InProcessMessagingConfiguration _configuration;

    public InProcessMessagingModule(InProcessMessagingConfiguration configuration)
    {
        _configuration = configuration;
    }

    protected override void Load(ContainerBuilder builder)
    {
        builder.Register<ServiceFactory>(context =>
        {
            // The resolved IComponentContext outlives this registration callback, so the returned
            // delegate can still resolve types when it is called later.
            var componentContext = context.Resolve<IComponentContext>();
            return t =>
            {
                try
                {
                    return componentContext.Resolve(t);
                }
                catch (ObjectDisposedException)
                {
                    // Once the container is disposed, a request such as IEnumerable<T> of handlers
                    // gets an empty array of T, so it yields nothing instead of throwing.
                    return Array.CreateInstance(t.GenericTypeArguments[0], 0);
                }
            };
        });

        builder.Register<IDispatcher>(context => new SynchronizationContextDispatcher(
                _configuration.SynchronizationContextAccessor, context.Resolve<ILogger<SynchronizationContextDispatcher>>()))
            .SingleInstance();

        builder.RegisterType<LegacyEventFacade>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<CustomMediator>().As<IMediator>().SingleInstance();
        builder.RegisterType<NotificationHandlerWrapper>().As<INotificationHandlerWrapper>();

        builder.RegisterGenericDecorator(typeof(ThreadAwareEventDecorator<>), typeof(INotificationHandler<>));

        if (_configuration.UseAdditionalLogging == false)
            return;

        builder.RegisterDecorator(typeof(LoggingMediator), typeof(IMediator));
        builder.RegisterDecorator(typeof(LoggingNotificationHandlerWrap), typeof(INotificationHandlerWrapper));
    }
}
