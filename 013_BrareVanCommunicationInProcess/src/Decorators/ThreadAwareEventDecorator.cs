/*
 * Decorates a notification handler so the marker interface it implements decides where it runs. UI
 * handlers are sent through the dispatcher, background handlers go to the thread pool through
 * Task.Run, and any other handler is called directly on the publishing thread. In both the
 * dispatcher and thread-pool routes the call is first wrapped by the injected
 * INotificationHandlerWrapper.
 */
using MediatR;

namespace BrareVan.Communication.InProcess.Decorators;

internal class ThreadAwareEventDecorator<T> : INotificationHandler<T>
    where T : IBaseEvent
{
    private readonly Func<T, CancellationToken, Task> _handler;
    private readonly Dispatcher.IDispatcher _dispatcher;
    private readonly INotificationHandlerWrapper _handlerWrapper;

    public ThreadAwareEventDecorator(INotificationHandler<T> handler,
                                     Dispatcher.IDispatcher dispatcher,
                                     INotificationHandlerWrapper handlerWrapper)
    {
        // Runs before the other fields are assigned, which works because the lambdas read
        // _dispatcher and _handlerWrapper only when invoked.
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
        // The first matching arm wins, so a handler implementing both interfaces goes to the
        // dispatcher; Task.Run with a canceled token never runs the handler.
        return originalHandler switch
        {
            IUiEventHandler<T> => (n, ct) => _dispatcher.InvokeAsync(_handlerWrapper.Wrap(originalHandler, n, ct)),
            IEventHandler<T> => (n, ct) => Task.Run(_handlerWrapper.Wrap(originalHandler, n, ct), ct),
            _ => originalHandler.Handle
        };
    }
}
