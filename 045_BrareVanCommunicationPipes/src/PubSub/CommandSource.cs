/*
 * Sends a command object to whichever pipe server advertises support for its type, and turns the
 * outcome into a Result. TryCommand does the work: it finds a supporting pipe through the cached
 * server info and takes a pooled client for that pipe. It then writes the request, reads the reply
 * and converts failures into PipeError values. The public Command overloads await it and pass the
 * result to GetValue together with a function that turns a PipeError into an exception.
 */
using System.Text.Json;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.PubSub;

public sealed class CommandSource : ICommandSource
{
    private readonly IPipeLookup _pipeLookup;
    private readonly IClientStreamPool _pool;
    private readonly IServerInfoDataCache _serverInfoDataCache;
    private readonly ILogger<CommandSource> _logger;

    public CommandSource(IPipeLookup pipeLookup, IClientStreamPool pool, IServerInfoDataCache serverInfoDataCache, ILogger<CommandSource> logger)
    {
        _pipeLookup = pipeLookup;
        _pool = pool;
        _serverInfoDataCache = serverInfoDataCache;
        _logger = logger;
    }

    [Obsolete("use Command with 'toException' instead")]
    public async Task Command<T>(T command, CancellationToken token)
    {
        var result = await TryCommand<T>(command, token).ConfigureAwait(false);
        result.GetValue(err => err.LastException);
    }

    /// <inheritdoc/>
    public async Task Command<T>(T command, Func<PipeError, Exception> toException, CancellationToken token)
    {
        var result = await TryCommand(command, token).ConfigureAwait(false);

        // Function to handle errors, this is where you throw if you want
        // the exception to bubble up to whatever use the command source has, or not.
        result.GetValue(toException);
    }

    internal async Task<Result<Unit, PipeError>>
        TryCommand<Command>(
            Command command,
            CancellationToken token)
    {
        // Must be object as language doesn't have casting to ValueType like dynamic languages.
        var commandType = TypeInformation.FromType(command.GetType());
        var commandRequest = IpcRequest.CommandRequest(command);

        PipeTrace.Log.CommandSourceCommandStart(commandType.GetTypeHash(), commandRequest.Id);

        _logger.LogTrace("entering '{TypeName}'", commandType.TypeName);

        var pipeName = await _pipeLookup.FirstSupporting(_serverInfoDataCache, "command", commandType, token).ConfigureAwait(false);

        // When no server supports this type, the error is returned rather than thrown, and the
        // stop trace is written here so this early return still pairs with the start trace above.
        if (pipeName is null)
        {
            var err = new PipeError(commandRequest.Id, commandType)
                .Add(new PipeInvalidOperationException($"No handler for command: '{commandType.TypeName}'.").WithMelranexStackTrace());
            PipeTrace.Log.CommandSourceCommandStop(commandRequest.Id);
            return err;
        }

        var pipe = _pool.GetClient(pipeName.Value);

        var response = await pipe.WriteRequestReadResponse(commandRequest, commandType, token)
            .ConfigureAwait(false);
        // SelectValue maps only the success side of the pipe response. The typed conversion
        // discards any value as Unit, and its error is wrapped in a PipeError that carries the
        // request id, pipe name and command type.
        var ret = response.SelectValue(response =>
        {
            var responseTyped = response.AsResult<Unit>(v => Unit.Default);
            return responseTyped.SelectError(ex => new PipeError(commandRequest.Id, pipeName.Value, commandType).Add(ex));
        });

        _logger.LogTrace("exiting '{TypeName}'", commandType.TypeName);

        PipeTrace.Log.CommandSourceCommandStop(commandRequest.Id);

        return ret;
    }
}
