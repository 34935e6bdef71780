/*
 * Routes "post" requests to handlers registered per pair of request and result types, and runs
 * them without waiting for them to finish. Handlers are stored in a concurrent map keyed by the
 * type information of the (TRequest, TResult) tuple. GetInformation advertises the registered keys
 * under "post". Serve parses the request's "type" header back into that key, starts the matching
 * handler, and replies Ok at once.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.Post;

/// <summary>
///     Provides functionality for managing post handlers.
/// </summary>
public sealed class PostTarget : IPostTarget, IServeRequest<IpcRequest, IpcResponse>, IProvideServerInfo
{
    /// <summary>
    /// Keys come from the tuple type, so one request type paired with two result types gives two
    /// separate entries.
    /// </summary>
    private readonly ConcurrentDictionary<TypeInformation, PostHandler> _typeTargets = new();
    private readonly ILogger<PostTarget> _logger;

    /// <summary>
    ///     Initializes a new instance of the <see cref="PostTarget" /> class.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    public PostTarget(ILogger<PostTarget> logger)
    {
        _logger = logger;
    }

    /// <inheritdoc/>
    public bool IsFit(IpcRequest request)
    {
        return request.MessageType == "post";
    }

    /// <inheritdoc/>
    public TypeSetInformation GetInformation()
    {
        // Copies the keys as they are at this moment; handlers registered or removed afterwards
        // are not reflected in the returned array.
        return new("post", _typeTargets.Keys.ToArray());
    }

    /// <inheritdoc/>
    public bool TryRegisterTuple<TRequest, TResult>(Func<TRequest, Task> handler)
    {
        // These checks can throw, and they run before anything is added, so a rejected type leaves
        // the map unchanged.
        PubSubTypeValidator.ThrowWhenTypeIsNotJsonSerializable(typeof(TRequest));
        PubSubTypeValidator.ThrowWhenTypeIsNotJsonSerializable(typeof(TResult));

        _logger.LogDebug("Post '{TypeName}' associated with '{AssociatedTypeName}' registering",
            typeof(TRequest).Name, typeof(TResult).Name);

        var type = TypeInformation.FromType(typeof((TRequest, TResult)));
        PipeTrace.Log.PostTargetRegister(type.GetTypeHash());
        var post = PostHandler.With<TRequest>(type, handler);
        // Returns false on a duplicate key and keeps the handler that was registered first.
        return _typeTargets.TryAdd(type, post);
    }

    /// <inheritdoc/>
    public void UnregisterTuple<TRequest, TResult>()
    {
        _logger.LogDebug("Post '{TypeName}' associated with '{AssociatedTypeName}' unregistering",
            typeof(TRequest).Name, typeof(TResult).Name);

        var type = TypeInformation.FromType(typeof((TRequest, TResult)));
        PipeTrace.Log.PostTargetUnregister(type.GetTypeHash());
        // Removing an unknown pair only logs a warning; nothing is thrown.
        if (!_typeTargets.TryRemove(type, out _))
        {
            // Note: not really an error
            _logger.LogWarning(
                "Post '{TypeName}' associated with '{AssociatedTypeName}' could not be unregistered, not registered",
                typeof(TRequest).Name, typeof(TResult).Name);
        }
    }

    /// <inheritdoc/>
    public bool IsRegisteredTuple<TRequest, TResult>()
    {
        return _typeTargets.ContainsKey(TypeInformation.FromType(typeof((TRequest, TResult))));
    }

    /// <inheritdoc/>
    public Task<IpcResponse> Serve(IpcRequest request, TimeSpan timeout, CancellationToken token)
    {
        PipeTrace.Log.PostTargetServeStart(request.GetTypeHash(), request.Id);
        var typeHeader = request.GetHeader("type");
        if (typeHeader is null)
        {
            PipeTrace.Log.PostTargetServeStop(request.Id);
            return Task.FromResult(IpcResponse.ServerError("Post type name is missing in the request."));
        }

        // The lookup succeeds only when the parsed header equals a key built by FromType during
        // registration.
        var type = TypeInformation.FromString(typeHeader);
        if (!_typeTargets.TryGetValue(type, out var post))
        {
            PipeTrace.Log.PostTargetServeStop(request.Id);
            return Task.FromResult(IpcResponse.ServerError($"Post '{type.TypeName}' handler is missing. Make sure Subscribe is called."));
        }

        _logger.LogDebug("Handling Post (serving) (no wait) '{PostType}'", type.TypeName);

        // The handler is not awaited, so the Ok below means the post was accepted, not that the
        // handler completed.
        post.ExecuteNoWait(request.Body, _logger);

        PipeTrace.Log.PostTargetServeStop(request.Id);
        return Task.FromResult(IpcResponse.Ok());
    }
}
