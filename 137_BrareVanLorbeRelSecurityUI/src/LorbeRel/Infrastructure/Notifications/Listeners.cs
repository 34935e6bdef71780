using System.Reflection;
using Autofac;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Notifications;

/// <summary>
/// Calls the one Task method(TArg, CancellationToken) of every registered TListener; Cancel stops
/// the notifications still running, a failing listener is logged and does not stop the others.
/// </summary>
public sealed class Listeners<TListener, TArg> : IDisposable where TListener : class
{
    private static readonly MethodInfo Method = typeof(TListener).GetMethods().Single(m =>
        m.ReturnType == typeof(Task) &&
        m.GetParameters().Select(p => p.ParameterType).SequenceEqual([typeof(TArg), typeof(CancellationToken)]));

    private readonly ILifetimeScope _scope;
    private readonly ILogger _logger;
    private CancellationTokenSource _cts = new();

    public Listeners(ILifetimeScope scope, ILogger logger)
    {
        _scope = scope;
        _logger = logger;
    }

    public Task Notify(TArg arg)
    {
        var token = _cts.Token;
        return Task.WhenAll(_scope.Resolve<IEnumerable<TListener>>().Select(listener => Call(listener, arg, token)));
    }

    public void Cancel()
    {
        var previous = Interlocked.Exchange(ref _cts, new CancellationTokenSource());
        previous.Cancel();
        previous.Dispose();
    }

    public void Dispose()
    {
        _cts.Cancel();
        _cts.Dispose();
    }

    private async Task Call(TListener listener, TArg arg, CancellationToken token)
    {
        try
        {
            await ((Task)Method.Invoke(listener, [arg, token])!).ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested)
        {
        }
        catch (Exception e)
        {
            _logger.LogError(e, "{Listener} failed to handle {Argument}", listener.GetType().Name, typeof(TArg).Name);
        }
    }
}
