/*
 * Turns a pending gRPC call that yields an IpcResponse into a task for callers. GetRpcResultOfTask
 * awaits the call, wraps transport failures in MelranexClientGrpcException and throws on any
 * non-Ok server code. MapTask then drops the result, MapTaskOfT parses the UTF-8 payload as JSON
 * into the requested type, and ProcessAndMapTaskOfT hands the checked response to a
 * caller-supplied converter. These helpers are private and exposed only as lazily looked-up
 * MethodInfo values, so callers reach them by reflection and must close the generic ones over a
 * concrete result type first.
 */
using System;
using System.Linq;
using System.Reflection;
using Grpc.Core;
using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core.Data;
using BrareVan.Communication.Ipc.Utilities;

namespace BrareVan.Communication.Ipc.Chaining.Routing.Utils;

using System.Threading.Tasks;

using static BrareVan.Communication.Ipc.Utilities.DataSerializer;

internal static class ChainableTaskMapper
{
    /// <summary>
    /// Looked up by name among static non-public methods on first access only, then cached; the
    /// value is null if no method has that name.
    /// </summary>
    public static readonly Lazy<MethodInfo?> MapTaskMethod = new(() =>
        typeof(ChainableTaskMapper).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                                   .FirstOrDefault(m => m.Name == nameof(MapTask))
    );

    public static readonly Lazy<MethodInfo?> MapTaskOfTMethod = new(() =>
        typeof(ChainableTaskMapper).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                                   .FirstOrDefault(m => m.Name == nameof(MapTaskOfT))
    );

    public static readonly Lazy<MethodInfo?> ProcessAndMapTaskOfTMethod = new(() =>
        typeof(ChainableTaskMapper).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                                   .FirstOrDefault(m => m.Name == nameof(ProcessAndMapTaskOfT))
    );

    /// <summary>
    /// Gets the already checked response and the requested result type, and must return an object
    /// that can be cast to that type.
    /// </summary>
    public delegate object TaskMapperProcessor(IpcResponse response, Type targetType);

    /// <summary>
    /// The payload is decoded as UTF-8 and becomes the exception message, so an error text written
    /// by the server reaches the caller; an Ok response passes through untouched.
    /// </summary>
    public static void PropagateOfServerException(IpcResponse response)
    {
        if (response.ErrorCode != ErrorCode.Ok)
        {
            throw new MelranexClientGrpcException(BytesToUtf8String(response.Response), response.ErrorCode);
        }
    }

    /// <summary>
    /// Catch order matters: an exception already of the client type is rethrown as is, gRPC
    /// Unavailable maps to ServiceUnavailable, and anything else becomes ClientError. The server
    /// code is checked only after the await succeeds.
    /// </summary>
    private static async Task<IpcResponse> GetRpcResultOfTask(Task<IpcResponse> value, IpcRequest basicMessage)
    {
        IpcResponse result;
        try
        {
            result = await value;
        }
        catch (MelranexClientGrpcException)
        {
            // already modified exception shouldn't be touched and propagated further
            throw;
        }
        catch (RpcException e) when (e.Status.StatusCode is StatusCode.Unavailable)
        {
            throw new MelranexClientGrpcException(MelranexGrpcExceptionFormatted(basicMessage, e), ErrorCode.ServiceUnavailable);
        }
        catch (Exception e)
        {
            throw new MelranexClientGrpcException(MelranexGrpcExceptionFormatted(basicMessage, e), ErrorCode.ClientError);
        }

        PropagateOfServerException(result);
        return result;
    }

    private static async Task MapTask(Task<IpcResponse> value, IpcRequest basicMessage)
    {
        IpcResponse response;
        try
        {
            response = await GetRpcResultOfTask(value, basicMessage);
        }
        catch (MelranexClientGrpcException)
        {
            // already modified exception shouldn't be touched and propagated further
            throw;
        }
        catch (Exception exception)
        {
            throw new MelranexClientGrpcException(MelranexGrpcExceptionFormatted(basicMessage, exception), ErrorCode.ClientError);
        }

        PropagateOfServerException(response);
    }

    /// <summary>
    /// Example: an InvalidOperationException with message "x" on method "Foo" gives
    /// "System.InvalidOperationException: 'x'. Done when calling: 'Foo'."
    /// </summary>
    private static string MelranexGrpcExceptionFormatted(
        IpcRequest basicMessage,
        Exception ex
    ) =>
        $"{ex.GetType().FullName}: '{ex.Message}'. Done when calling: '{basicMessage.Method}'.";

    private static async Task<TaskType> MapTaskOfT<TaskType>(Task<IpcResponse> value, IpcRequest basicMessage)
    {
        var response = await GetRpcResultOfTask(value, basicMessage);
        // Deserialization runs after GetRpcResultOfTask has returned, so a payload Json.NET cannot
        // parse throws its own exception here rather than a wrapped client exception.
        return (TaskType)JsonConvert.DeserializeObject(BytesToUtf8String(response.Response), typeof(TaskType));
    }

    private static async Task<TaskType> ProcessAndMapTaskOfT<TaskType>(
        Task<IpcResponse> value,
        TaskMapperProcessor processor,
        IpcRequest basicMessage)
    {
        var response = await GetRpcResultOfTask(value, basicMessage);
        // The processor alone decides the conversion, and its result is cast to TaskType, so it
        // must return an instance of that type or the cast throws.
        return (TaskType)processor?.Invoke(response, typeof(TaskType));
    }
}
