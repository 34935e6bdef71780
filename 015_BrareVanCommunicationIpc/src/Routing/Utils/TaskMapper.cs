/*
 * Turns the raw response task of a routed call into the task the caller awaits. Every mapper
 * awaits the response through GetRpcResultOfTask, which wraps transport failures in a coded
 * exception. It then throws with the payload text whenever the response code is not Success.
 * MapTaskOfT deserializes the UTF-8 JSON payload into the result type, while ProcessAndMapTaskOfT
 * hands the response to a caller-supplied processor instead. The Lazy MethodInfo fields expose
 * these private mappers so callers can reach them through reflection.
 */
using Grpc.Core;
using Melranex.Communication.Grpc.Routing;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Annotations;

namespace BrareVan.Communication.Ipc.Routing.Utils;

public static class TaskMapper
{
    /// <summary>
    /// Receives a successful response and the target type, and returns an object that is then cast
    /// to that type.
    /// </summary>
    public delegate object TaskMapperProcessor(RoutableIpcResponse response, Type targetType);

    /// <summary>
    /// Found by name among non-public static methods on first access to Value, and null if no match
    /// exists. The generic mappers must be closed with MakeGenericMethod before they can be
    /// invoked.
    /// </summary>
    public static readonly Lazy<MethodInfo> MapTaskMethod = new(() => typeof(TaskMapper).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
    .FirstOrDefault(m => m.Name == nameof(MapTask)));

    public static readonly Lazy<MethodInfo> MapTaskOfTMethod = new(() => typeof(TaskMapper).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
        .FirstOrDefault(m => m.Name == nameof(MapTaskOfT)));

    public static readonly Lazy<MethodInfo> ProcessAndMapTaskOfTMethod = new(() => typeof(TaskMapper).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
        .FirstOrDefault(m => m.Name == nameof(ProcessAndMapTaskOfT)));
    public static void PropagateOfServerException(RoutableIpcResponse response)
    {
        if (response.Code != (int)ErrorCode.Success)
        {
            // The payload, read as UTF-8, becomes the exception message, and the response code is
            // cast to ErrorCode.
            throw new MelranexClientGrpcException(response.Payload.ToStringUtf8(), (ErrorCode)response.Code);
        }
    }
    private static async Task<RoutableIpcResponse> GetRpcResultOfTask(Task<RoutableIpcResponse> value, RoutableIpcRequest basicMessage)
    {
        RoutableIpcResponse response;
        try
        {
            // Unwraps and detects client faults
            response = await value;
        }
        catch (MelranexClientGrpcException)
        {
            // Rethrows exceptions that are already mapped so their codes are kept instead of being
            // replaced by UnknownException.
            throw;
        }
        catch (RpcException e) when (e.Status.StatusCode == StatusCode.Unavailable)
        {
            // An Unavailable gRPC status is reported with the AccessDeniedException code.
            throw new MelranexClientGrpcException(MelranexGrpcExceptionFormatted(basicMessage, e),
                ErrorCode.AccessDeniedException);
        }
        catch (Exception e)
        {
            throw new MelranexClientGrpcException(MelranexGrpcExceptionFormatted(basicMessage, e),
                ErrorCode.UnknownException);
        }

        // Detect server fault
        PropagateOfServerException(response);

        return response;
    }

    private static async Task MapTask(Task<RoutableIpcResponse> value, RoutableIpcRequest basicMessage)
    {
        RoutableIpcResponse response;
        try
        {
            // Unwraps and detects client faults
            response = await GetRpcResultOfTask(value, basicMessage);
        }
        catch (MelranexClientGrpcException)
        {
            throw;
        }
        catch (Exception e)
        {
            throw new MelranexClientGrpcException(MelranexGrpcExceptionFormatted(basicMessage, e),
                ErrorCode.UnknownException);
        }


        // Detect server fault
        PropagateOfServerException(response);
    }

    /// <summary>
    /// An InvalidOperationException with message "x" on route "A/B" gives
    /// "System.InvalidOperationException: 'x'. Done when calling: 'A/B'."
    /// </summary>
    private static string MelranexGrpcExceptionFormatted(RoutableIpcRequest basicMessage, Exception ex) =>
        $"{ex.GetType().FullName}: '{ex.Message}'. Done when calling: '{basicMessage.Route}'.";

    private static async Task<TaskType> MapTaskOfT<TaskType>(Task<RoutableIpcResponse> value, RoutableIpcRequest basicMessage)
    {
        var response = await GetRpcResultOfTask(value, basicMessage);
        var content = response.Payload.ToStringUtf8();
        // Deserializes the JSON payload into TaskType, so a payload of "null" gives null for a
        // reference type.
        return (TaskType)JsonConvert.DeserializeObject(content, typeof(TaskType));
    }

    private static async Task<TaskType> ProcessAndMapTaskOfT<TaskType>(
        Task<RoutableIpcResponse> value, 
        TaskMapperProcessor processor, 
        RoutableIpcRequest basicMessage)
    {
        var response = await GetRpcResultOfTask(value, basicMessage);
        // With no processor, the result is null.
        return (TaskType)processor?.Invoke(response, typeof(TaskType));
    }
}
