using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.PubSub;

// Wrapper around generic type to enable generic behavior inside the this non-generic class
internal sealed class Query<T, R>
{
    private Query()
    {
    }
}

/// <summary>
/// Maps a request type to a handler that takes JSON text and returns JSON text.
/// </summary>
internal sealed class QueryHandlers
{
    private readonly ConcurrentDictionary<TypeInformation,
            Func<string, CancellationToken, Task<string>>>
        _querySet = new();

    /// <summary>
    /// Stores the same lambda under two keys, typeof(T) and Query&lt;T, R&gt;. If the second add
    /// fails, the first entry stays registered.
    /// </summary>
    public void Add<T, R>(Func<T, CancellationToken, Task<R>> handler)
    {
        var key = TypeInformation.FromType(typeof(T));
        var value = TypeInformation.FromType(typeof(Query<T, R>));
        var typeHash = value.GetTypeHash();
        PipeTrace.Log.QueryTargetAdd(typeHash);

        async Task<string> QueryLambda(string message, CancellationToken ct)
        {
            PipeTrace.Log.QueryTargetExecuteStart(typeHash);
            try
            {
                var data = System.Text.Json.JsonSerializer.Deserialize<T>(message);
                // A JSON null payload returns null without calling the handler.
                if (data == null)
                {
                    return null;
                }

                var result = await handler(data, ct).ConfigureAwait(false);
                // Serializing as object writes the runtime type's properties, not just the members
                // declared on R.
                return System.Text.Json.JsonSerializer.Serialize<object>(result, options: null);
            }
            finally
            {
                PipeTrace.Log.QueryTargetExecuteStop(typeHash);
            }
        }

        if (!_querySet.TryAdd(key, QueryLambda))
        {
            throw new InvalidOperationException($"Query handler for {key.TypeName} already exists");
        }

        // we have to cross check both with and without "Query<>"
        // as IQuery<,> will never be registered but IQuerySource (without Query<>) will be;
        // IQuerySource is registered when someone share its interface for an object,
        // IQuery is registered when someone consume an interface over another object;
        if (!_querySet.TryAdd(value, QueryLambda))
        {
            throw new InvalidOperationException($"Query handler for {value.TypeName} already exists");
        }
    }

    /// <summary>
    /// Missing keys are ignored, so Remove can be called for a type that was never added.
    /// </summary>
    public void Remove<T, R>()
    {
        var key = TypeInformation.FromType(typeof(T));
        var value = TypeInformation.FromType(typeof(Query<T, R>));

        PipeTrace.Log.QueryTargetRemove(value.GetTypeHash());
        _querySet.TryRemove(key, out _);
        _querySet.TryRemove(value, out _);
    }

    /// <summary>
    /// Returns null when no handler exists for queryType.
    /// </summary>
    public Func<string, CancellationToken, Task<string>> TryGet(TypeInformation queryType)
    {
        return _querySet.TryGetValue(queryType, out var output)
            ? output
            : null;
    }

    public TypeInformation[] GetTypes() =>
        _querySet.Keys.ToArray();
}
