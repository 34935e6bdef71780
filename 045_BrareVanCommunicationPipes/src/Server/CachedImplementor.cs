/*
 * Dispatches IPC requests to one service object by reflection: the request's "method" header picks
 * a public method, the arguments are deserialized for it, and the return value becomes an
 * IpcResponse. Method metadata is resolved on first use and cached per name, with a lock guarding
 * creation while cached reads stay lock-free. Only names declared on the interfaces named by the
 * object's IServe<T> implementations can be called. Task and Task<T> results are awaited, so their
 * faults become server-error responses.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Info;

namespace BrareVan.Communication.Pipes.Server;

internal sealed class CachedImplementor
{
    private readonly object _implementor;
    private readonly Type _implementorType;
    private readonly object _lock;
    /// <summary>
    /// Name-to-metadata cache filled by GetMethod; entries are only added, never removed.
    /// </summary>
    private readonly ConcurrentDictionary<string, ServerMethodInfo> _methods;
    /// <summary>
    /// Fixed at construction: the method names of each T in the IServe&lt;T&gt; interfaces the
    /// implementor's type implements. A name outside this set is refused even if the implementor
    /// has a public method with that name.
    /// </summary>
    private readonly HashSet<string> _servedMethodNames;

    public CachedImplementor(object implementation)
    {
        _implementor = implementation;
        _implementorType = implementation.GetType();
        _lock = new();
        _methods = new ConcurrentDictionary<string, ServerMethodInfo>();
        _servedMethodNames = GetServedMethodNames(_implementorType);
    }

    private static HashSet<string> GetServedMethodNames(Type implementorType)
    {
        var names = new HashSet<string>(StringComparer.Ordinal);
        foreach (var implInterface in implementorType.GetInterfaces())
        {
            if (implInterface.IsGenericType && implInterface.GetGenericTypeDefinition() == typeof(IServe<>))
            {
                foreach (var servedMethod in implInterface.GetGenericArguments()[0].GetMethods())
                {
                    names.Add(servedMethod.Name);
                }
            }
        }

        return names;
    }

    /// <summary>
    /// Double-checked lookup: the lock-free read serves names already cached, and the second read
    /// under the lock stops two threads from building metadata for the same name. An empty or
    /// unserved name, or one the implementor type lacks, throws NotImplementedException before
    /// anything is stored, so it fails again on every request.
    /// </summary>
    private ServerMethodInfo GetMethod(string methodName)
    {
        if (_methods.TryGetValue(methodName, out var methodMeta))
        {
            return methodMeta;
        }

        lock (_lock)
        {
            if (_methods.TryGetValue(methodName, out methodMeta))
            {
                return methodMeta;
            }

            // Type.GetMethod(string) throws AmbiguousMatchException when the name is overloaded;
            // ServeIsValidImplementation rejects such implementors at registration.
            var method = (_servedMethodNames.Contains(methodName) ? _implementorType.GetMethod(methodName) : null) ??
                throw new NotImplementedException($"Cannot find method: '{methodName}' as part of type: {_implementorType.FullName}");
            methodMeta = new ServerMethodInfo(method);
            _methods[methodName] = methodMeta; // It is OK - no one is going to elicit setting this default value again.
            return methodMeta;
        }
    }

    private object? Invoke(IpcRequest message, CancellationToken cancellationToken)
    {
        // A missing header becomes an empty string, which matches no method name, so the request
        // ends in NotImplementedException.
        var messageMethodName = message.GetHeader("method") ?? string.Empty;
        var methodInfo = GetMethod(messageMethodName);
        var parameters = methodInfo.GetParamsDeserialized(message.Arguments);
        // Cancellation is checked only between deserialization and the call. Once cancelled, the
        // method is not invoked and null is returned, which RunAndResultAsJson answers with an
        // empty Ok response.
        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }

        // An exception thrown synchronously by the target surfaces wrapped in
        // TargetInvocationException and is not caught in this class.
        return methodInfo.Method.Invoke(_implementor, parameters);
    }

    internal async Task<IpcResponse> RunAndResultAsJson(IpcRequest message, CancellationToken cancellationToken)
    {
        var res = Invoke(message, cancellationToken);
        if (res == null)
        {
            return IpcResponse.Ok();
        }

        // The choice rests on the runtime type of the result. A non-task value is serialized at
        // once, and a task whose result type is known goes to ExtractValueOfTaskOfT.
        var resultDescription = res.GetType().GetResultOfTaskType();
        var (isTask, resultType) = resultDescription;
        if (!isTask)
        {
            return IpcResponse.Ok(JsonSerializer.Serialize(res));
        }

        // A plain Task is awaited here, so its failure reaches the response.
        if (resultType != null)
        {
            return await ExtractValueOfTaskOfT((Task)res).ConfigureAwait(false);
        }

        try
        {
            await ((Task)res).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            return IpcResponse.ServerError(ex);
        }

        return IpcResponse.Ok();
    }

    /// <summary>
    /// Awaits first so Result is read from a completed task without blocking. Result is reached
    /// through dynamic because T is only known at run time. A faulted or cancelled task is turned
    /// into a server-error response.
    /// </summary>
    private static async Task<IpcResponse> ExtractValueOfTaskOfT(Task task)
    {
        try
        {
            await task.ConfigureAwait(false);
            dynamic taskWithResultOfT = task;
            object resultOfTaskOfT = taskWithResultOfT.Result;
            return IpcResponse.Ok(JsonSerializer.Serialize(resultOfTaskOfT));
        }
        catch (Exception ex)
        {
            return IpcResponse.ServerError(ex);
        }
    }
}
