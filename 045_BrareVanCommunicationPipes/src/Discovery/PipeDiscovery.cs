using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Info;

namespace BrareVan.Communication.Pipes.Discovery;

public interface IPipeCaller<T>
    where T : class
{
    Task<bool> IsActive();

    Task InvokeAll(Func<T, Task> invoke, CancellationToken token);

    Task InvokeFirst(Func<T, Task> invoke, CancellationToken token);

    Task<TResult> InvokeFirstOrDefault<TResult>(Func<T, Task<TResult>> invoke, TResult defaultResult, CancellationToken token);
}

public interface IPipeDiscovery
{
    IPipeCaller<T> GetCaller<T>() where T : class;
}

/// <summary>
/// Hands out callers that find the observed server serving <c>T</c>.
/// </summary>
public sealed class PipeDiscovery(IPipeLookup lookup, IClientStreamPool pool, IServerInfoDataCache cache, ILoggerFactory loggerFactory) : IPipeDiscovery
{
#pragma warning disable CS0618 // PipeCaller is the served implementation
    public IPipeCaller<T> GetCaller<T>() where T : class =>
        new PipeCaller<T>(lookup, pool, cache, loggerFactory.CreateLogger<PipeCaller<T>>());
#pragma warning restore CS0618
}
