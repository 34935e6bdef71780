/*
 * Lets a typed post handler be called with raw JSON. With<T> pairs a JsonSerializer deserializer
 * for T with the handler made untyped by AsUntyped. ExecuteNoWait deserializes the text, logs a
 * warning and stops if the result is null, and otherwise awaits the handler. Errors from
 * deserializing or handling are logged and not passed on, and each run sits between a trace start
 * and a trace stop event.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;
using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.Post;

internal sealed class PostHandler
{
    private Func<object, Task> _handlerUntyped = null!;
    private readonly Func<string, object?> _deserialize;
    private readonly TypeInformation _type;

    private PostHandler(TypeInformation type, Func<string, object?> deserialize)
    {
        _type = type;
        _deserialize = deserialize;
    }

    /// <summary>
    /// Declared async void, so callers cannot await it or see when it ends; any exception inside
    /// the try is logged here and never reaches the caller.
    /// </summary>
    public async void ExecuteNoWait(string paramJson, ILogger logger)
    {
        try
        {
            PipeTrace.Log.PostTargetExecuteStart();
            var param = _deserialize(paramJson);
            if (param == null)
            {
                logger.LogWarning("Type '{TypeName}' failed executing PostHandler, deserialized json is null", _type.TypeName);
                return;
            }

            await _handlerUntyped(param)
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unexpected error when handling {Type}", _type.TypeName);
        }
        finally
        {
            PipeTrace.Log.PostTargetExecuteStop();
        }
    }

    internal static PostHandler With<T>(TypeInformation type, Func<T, Task> handler)
    {
        // The object initializer sets _handlerUntyped after the private constructor has run, which
        // is why that field is declared with null!.
        return new PostHandler(type, JsonDeserialize<T>)
        {
            _handlerUntyped = handler.AsUntyped(),
        };
    }

    internal static object? JsonDeserialize<T>(string paramJson)
    {
        return JsonSerializer.Deserialize<T>(paramJson);
    }
}
