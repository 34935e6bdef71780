using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline;

namespace BrareVan.LorbeRel.Infrastructure.Http.HttpRequest;

/// <summary>
/// Sends the command through the handler chain and reads the result from the state the chain left.
/// </summary>
internal class HttpRequestProcessor(ICommandSender commandSender) : IHttpRequestProcessor
{
    public async Task<HttpRequestResult> Execute(HttpRequestCommand command, CancellationToken token = default)
    {
        await commandSender.Send(command, token).ConfigureAwait(false);
        return new HttpRequestResult(command.State);
    }

    public async Task<HttpRequestResult<T>> Execute<T>(HttpRequestCommand command, CancellationToken token = default)
    {
        command.PreparedRequest.TypeToSerialize = typeof(T);
        await commandSender.Send(command, token).ConfigureAwait(false);
        var state = command.State;
        return new HttpRequestResult<T>(state, state.SerializedData is T data ? data : default!, state.RawData);
    }
}
