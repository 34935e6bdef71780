namespace BrareVan.Communication.Ipc.Discovery.Discovery;

using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Annotations.Utilities;
using BrareVan.Communication.Ipc.Discovery.Internal;

/// <summary>
/// Finds the routed servers among the pipes that match <see cref="IpcOptions.PipesPattern"/> and remembers which
/// interfaces (capabilities) each one serves. Pipes are looked at again before each call through a caller.
/// </summary>
public class PipeDiscovery : IPipeDiscovery
{
    private readonly ConcurrentDictionary<string, string[]> _capabilitiesOfPipe = new();
    private readonly SemaphoreSlim _refreshLock = new(1, 1);

    public event IPipeDiscovery.PipeChanged? OnPipeAdded;

    public event IPipeDiscovery.PipeChanged? OnPipeRemoved;

    public string[] ChannelsOfCapability(string capability) =>
        _capabilitiesOfPipe.Where(pipe => pipe.Value.Contains(capability)).Select(pipe => pipe.Key).ToArray();

    public PipeCaller<T> GetCaller<T>() where T : class => new(this);

    public Task InitialSetup() => Refresh();

    /// <summary>Adds the servers that appeared and drops those that went away, raising the events for each capability.</summary>
    internal async Task Refresh()
    {
        await _refreshLock.WaitAsync().ConfigureAwait(false);
        try
        {
            var pattern = new GlobFormatMatcher(IpcOptions.Instance.PipesPattern);
            var pipes = ChannelUtilities.Names().Where(pattern.IsMatch).ToArray();
            foreach (var gone in _capabilitiesOfPipe.Keys.Except(pipes).ToArray())
            {
                if (_capabilitiesOfPipe.TryRemove(gone, out var capabilities))
                {
                    await Raise(OnPipeRemoved, gone, capabilities).ConfigureAwait(false);
                }
            }

            foreach (var pipe in pipes.Where(pipe => !_capabilitiesOfPipe.ContainsKey(pipe)))
            {
                var capabilities = await CapabilitiesOf(pipe).ConfigureAwait(false);
                if (capabilities != null && _capabilitiesOfPipe.TryAdd(pipe, capabilities))
                {
                    await Raise(OnPipeAdded, pipe, capabilities).ConfigureAwait(false);
                }
            }
        }
        finally
        {
            _refreshLock.Release();
        }
    }

    /// <summary>The interfaces a routed server implements; null for a pipe that is no routed server.</summary>
    private static async Task<string[]?> CapabilitiesOf(string pipe)
    {
        try
        {
            return await PipeDiscoveryExtensions.GetClientUnwrapped<IMelranexGrpcServerInfo>(pipe).ImplementedInterfaces().ConfigureAwait(false);
        }
        catch (MelranexClientGrpcException)
        {
            return null;
        }
    }

    private static async Task Raise(IPipeDiscovery.PipeChanged? handler, string pipe, string[] capabilities)
    {
        foreach (var capability in capabilities)
        {
            await (handler?.Invoke(pipe, capability) ?? Task.CompletedTask).ConfigureAwait(false);
        }
    }
}

/// <summary>Calls the discovered servers of <typeparamref name="T"/>; a failing server is logged and skipped.</summary>
public class PipeCaller<T> where T : class
{
    private readonly PipeDiscovery _discovery;

    internal PipeCaller(PipeDiscovery discovery)
    {
        _discovery = discovery;
    }

    public async Task<bool> IsActive() => (await Clients().ConfigureAwait(false)).Length != 0;

    public async Task InvokeAll(Func<T, Task> invoke) =>
        await (await Clients().ConfigureAwait(false)).InvokeAllFuncSafe(invoke).ConfigureAwait(false);

    public async Task InvokeFirst(Func<T, Task> invoke)
    {
        var clients = await Clients().ConfigureAwait(false);
        if (clients.Length != 0)
        {
            await clients[0].InvokeFuncSafe(invoke).ConfigureAwait(false);
        }
    }

    public async Task<TResult> InvokeFirstOrDefault<TResult>(Func<T, Task<TResult>> invoke, TResult defaultResult = default!) =>
        (await (await Clients().ConfigureAwait(false)).ClientsInvokeFirstOrDefault(invoke, defaultResult).ConfigureAwait(false)).result;

    private async Task<T[]> Clients()
    {
        await _discovery.Refresh().ConfigureAwait(false);
        return PipeDiscoveryExtensions.GetImplementationsOfNamedChannels<T>(_discovery.ChannelsOfCapability(typeof(T).Name));
    }
}
