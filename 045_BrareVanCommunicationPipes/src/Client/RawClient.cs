/*
 * Dynamic proxy for type T that turns each member call on it into an IPC method-call request over
 * a pooled pipe client. Arguments are serialized to JSON. The response task is converted into a
 * Task or a Task of the member's result type, and that task becomes the call's result. Failures
 * while setting up the call are logged and reported to the binder by returning false.
 */
using System.Dynamic;
using System.Reflection;
using System.Text.Json;

using Microsoft.Extensions.Logging;

using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Info;

namespace BrareVan.Communication.Pipes.Client;

internal sealed class RawClient<T> : DynamicObject
{
    private readonly IClientStreamPool _pool;
    private readonly CancellationToken _cancellationToken;
    private readonly PipePublicName _namePublic;
    private readonly Type _targetType;
    private readonly ILogger<RawClient<T>> _logger;

    internal RawClient(IClientStreamPool pool, PipePublicName namePublic, ILogger<RawClient<T>> logger, CancellationToken token)
    {
        _namePublic = namePublic;
        _pool = pool;
        _targetType = typeof(T);
        _cancellationToken = token;
        _logger = logger;
    }

    public override bool TryInvokeMember(InvokeMemberBinder binder, object?[]? args, out object? result)
    {
        try
        {
            // A null result selects the non-generic runner in GetTaskInvoker.
            Type? aggregateArgsType = _targetType.GetTypeOfGenericTask(binder.Name);
            TypeInformation type = TypeInformation.FromType(_targetType);
            _logger.LogTrace("entering '{TypeName}'", type.TypeName);
            var request = IpcRequest.TypeMethodCallRequest(type, binder.Name,
                args?.SelectAs(o => JsonSerializer.Serialize(o)) ?? []);
            // The exchange is started but not awaited, so its failures reach the caller through
            // the returned task rather than through the catch blocks below.
            Task<Result<IpcResponse, PipeError>> task = _pool.GetClient(_namePublic).WriteRequestReadResponse(request, type, _cancellationToken);

            MethodInfo? factoryTaskInvoker = IpcSharedClientInvoker.GetTaskInvoker(aggregateArgsType);

            // The target argument is ignored for a static method, and the runner returns the Task
            // handed back to the dynamic caller.
            result = factoryTaskInvoker!.Invoke(this, [task, _namePublic, type]);
            _logger.LogTrace("exiting '{TypeName}'", type.TypeName);
            return true;
        }
        catch (PipeException ex)
        {
            _logger.LogError(ex, "pipe '{PipeName}' foreign info {ForeignInfo}, failed to invoke '{BinderName}'",
                _namePublic,
                ex.ForeignInfo,
                binder.Name);

            result = null;
            return false;
        }
        catch (Exception ex)
        {
            // Argument values are written to the log only when Debug logging is enabled.
            if (_logger.IsEnabled(LogLevel.Debug))
                _logger.LogError(ex, "Could not invoke {BinderName}({@args})", binder.Name, args ?? []);
            else
                _logger.LogError(ex, "Could not invoke {BinderName}(args)", binder.Name);

            result = null;
            return false;
        }
    }
}
