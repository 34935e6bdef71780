/*
 * Chooses, once per decorated handler, where that handler runs. Legacy UI handlers go through the
 * dispatcher, other legacy handlers go to the thread pool, and all remaining handlers are called
 * directly. Routed calls are first packaged by the injected wrapper.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.Communication.InProcess.Dispatcher;

namespace BrareVan.Communication.InProcess.Decorators
{
    internal class ThreadAwareEventDecorator<T> : INotificationHandler<T> where T : IBaseEvent
    {
        private readonly Func<T, CancellationToken, Task> _handler;
        private readonly IDispatcher _dispatcher;
        private readonly INotificationHandlerWrapper _handlerWrapper;

        public ThreadAwareEventDecorator(INotificationHandler<T> handler,
            IDispatcher dispatcher,
            INotificationHandlerWrapper handlerWrapper)
        {
            // The chosen lambdas read _dispatcher and _handlerWrapper when they are invoked rather
            // than here, so they still see the values assigned on the next lines.
            _handler = CreateThreadAwareHandler(handler);
            _dispatcher = dispatcher;
            _handlerWrapper = handlerWrapper;
        }

        public Task Handle(T notification, CancellationToken cancellationToken)
        {
            return _handler(notification, cancellationToken);
        }

        private Func<T, CancellationToken, Task> CreateThreadAwareHandler(INotificationHandler<T> originalHandler)
        {
            // The UI case is tested first, so a handler implementing both legacy interfaces is
            // dispatched, not sent to Task.Run. If ct is already cancelled, Task.Run returns a
            // cancelled task and the handler never runs.
            return originalHandler switch
            {
                ILegacyUiEventHandler<T> => (n, ct) => _dispatcher.InvokeAsync(_handlerWrapper.Wrap(originalHandler, n,
                    ct)),
                ILegacyEventHandler<T> => (n, ct) => Task.Run(_handlerWrapper.Wrap(originalHandler, n, ct), ct),
                _ => originalHandler.Handle
            };
        }
    }
}
