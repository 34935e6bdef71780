using System;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Annotations.Logging;

namespace BrareVan.Communication.Ipc.Discovery.Internal;

/// <summary>
/// Passes calls of <typeparamref name="T"/> to a routed client. Unless server exceptions bubble, a failed call is
/// logged and answers its return type's default instead of throwing.
/// </summary>
internal class WrappedClient<T> : DynamicObject where T : class
{
    private static readonly MethodInfo SwallowOfT = typeof(WrappedClient<T>).GetMethod(nameof(SwallowAsync), BindingFlags.NonPublic | BindingFlags.Static)!;

    private readonly bool _bubbleServerException;

    public WrappedClient(T ipcClient, bool bubbleServerException)
    {
        IpcClient = ipcClient;
        _bubbleServerException = bubbleServerException;
    }

    public T IpcClient { get; }

    public override bool TryInvokeMember(InvokeMemberBinder binder, object?[]? args, out object? result)
    {
        var method = new[] { typeof(T) }.Concat(typeof(T).GetInterfaces())
            .Select(type => type.GetMethod(binder.Name))
            .FirstOrDefault(found => found != null);
        if (method == null)
        {
            result = null;
            return false;
        }

        try
        {
            result = method.Invoke(IpcClient, args);
        }
        catch (TargetInvocationException e) when (e.InnerException is not null)
        {
            if (_bubbleServerException || e.InnerException is not MelranexClientGrpcException)
            {
                ExceptionDispatchInfo.Throw(e.InnerException);
            }

            Log(method, e.InnerException);
            result = method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            return true;
        }

        if (!_bubbleServerException && result is Task task)
        {
            result = method.ReturnType.IsGenericType
                ? SwallowOfT.MakeGenericMethod(method.ReturnType.GetGenericArguments()[0]).Invoke(null, [task, method])
                : SwallowAsync<object>(task, method);
        }

        return true;
    }

    private static async Task<TResult?> SwallowAsync<TResult>(Task task, MethodInfo method)
    {
        try
        {
            await task.ConfigureAwait(false);
            return task is Task<TResult> withResult ? withResult.Result : default;
        }
        catch (MelranexClientGrpcException e)
        {
            Log(method, e);
            return default;
        }
    }

    private static void Log(MethodInfo method, Exception e) =>
        IpcLogger.GetLogger(typeof(WrappedClient<T>)).Warning(() => $"{typeof(T).Name}.{method.Name} failed: {e.Message}");
}
