/*
 * Turns a pending pipe response into the Task a proxied interface method returns. GetTaskInvoker
 * picks RunTask for a plain Task or a closed RunTaskOfT for a Task of some type, and the caller
 * invokes it reflectively with the response task, pipe name and type information. Both runners
 * await the response and unwrap its value, and on failure they throw the last exception held in
 * the PipeError.
 */
using System.Reflection;
using System.Text.Json;

using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Info;

namespace BrareVan.Communication.Pipes.Client;

internal static class IpcSharedClientInvoker
{
    /// <summary>
    /// A null type selects the non-generic runner; int, for example, yields RunTaskOfT&lt;int&gt;.
    /// </summary>
    public static MethodInfo? GetTaskInvoker(this Type? taskType)
        => taskType is not null ? RunnerTaskOfT.MakeGenericMethod(taskType) : RunnerTask;

    public static MethodInfo RunnerTaskOfT { get; } =
        GetMethodInfoByName(typeof(IpcSharedClientInvoker), nameof(RunTaskOfT));
    public static MethodInfo RunnerTask { get; } = GetMethodInfoByName(typeof(IpcSharedClientInvoker), nameof(RunTask));

    private static MethodInfo GetMethodInfoByName(Type targetType, string methodName)
        => targetType.GetMethod(methodName, BindingFlags.Static | BindingFlags.NonPublic)!;

    private static async Task RunTask(Task<Result<IpcResponse, PipeError>> resultTask, PipePublicName name,
        TypeInformation type)
        => (await resultTask.ConfigureAwait(false))
            .SelectValue(response => response
                .AsResult<Unit>(_ => Unit.Default)
                .SelectError(ex => new PipeError(Guid.Empty, name, type).Add(ex)))
            .GetValue(err => err.LastException);

    private static async Task<TResult> RunTaskOfT<TResult>(Task<Result<IpcResponse, PipeError>> resultTask,
        PipePublicName name,
        TypeInformation type)
        => (await resultTask.ConfigureAwait(false))
            .SelectValue(response => response
                .AsResult<TResult>(str =>
                    JsonSerializer.Deserialize<TResult>(str)
                    ?? default(TResult))
                .SelectError(ex => new PipeError(Guid.Empty, name, type).Add(ex)))
            .GetValue(err => err.LastException);
}
