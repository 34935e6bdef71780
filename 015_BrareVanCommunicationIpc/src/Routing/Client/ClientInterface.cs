using System;
using System.Dynamic;
using System.Linq;
using System.Reflection;

namespace BrareVan.Communication.Ipc.Routing.Client;

/// <summary>A client that sends calls of an interface to a server.</summary>
public interface IRoutingClient
{
    string CurrentChannel { get; }

    object? Invoke(Type service, MethodInfo method, object?[] args);
}

/// <summary>The object behind a client proxy of <typeparamref name="T"/>: it hands each call to <see cref="IpcClient"/>.</summary>
public class ClientInterface<T> : DynamicObject
{
    public ClientInterface(IRoutingClient ipcClient)
    {
        IpcClient = ipcClient;
    }

    public IRoutingClient IpcClient { get; }

    public override bool TryInvokeMember(InvokeMemberBinder binder, object?[]? args, out object? result)
    {
        var method = new[] { typeof(T) }.Concat(typeof(T).GetInterfaces())
            .Select(type => type.GetMethod(binder.Name))
            .FirstOrDefault(found => found != null);
        result = method == null ? null : IpcClient.Invoke(typeof(T), method, args ?? []);
        return method != null;
    }
}
