/*
 * After the rest of the chain returns, turns the response content into the request's result. For a
 * successful request with a target type, it reads the content as a string, as bytes or as a JSON
 * object; for a failed request, it may parse an error body for its message. JSON errors on content
 * without a JSON content type become UnexpectedResponseType, and other failures become
 * SerializationError. The raw response is disposed in every case.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result.Contracts;
using BrareVan.LorbeRel.Infrastructure.Serialization;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Serialization;

internal class ResponseDeserializationBehavior : BaseHttpHandler
{
    private readonly IJsonSerializer _jsonSerializer;
    private readonly ILogger<ResponseDeserializationBehavior> _logger;

    public ResponseDeserializationBehavior(IJsonSerializer jsonSerializer, ILogger<ResponseDeserializationBehavior> logger)
    {
        _jsonSerializer = jsonSerializer;
        _logger = logger;
    }

    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        await Next(request, ct).ConfigureAwait(false);

        try
        {
            await Deserialize(request, ct).ConfigureAwait(false);
        }
        catch (JsonException) when (!request.State.Content.HasJsonContentTypeHeader())
        {
            // Reached only when the content type header is not JSON; a JSON-typed body that fails
            // to parse falls to the general catch as SerializationError.
            request.SetError(ErrorType.UnexpectedResponseType);
            _logger.LogError("Serialization error due to an unexpected response type");
        }
        catch (Exception e)
        {
            request.SetError(ErrorType.SerializationError, e);
            _logger.LogError(e, "Serialization failed");
        }
        finally
        {
            // Runs whether or not reading succeeded; the null check covers requests that ended
            // without a raw response.
            request.State.RawResponse?.Dispose();
        }
    }

    private Task Deserialize(HttpRequestCommand request, CancellationToken ct) =>
        CanDeserialize(request)
            ? DeserializeResult(request, ct)
            : TryDeserializingError(request, ct);

    private async Task DeserializeResult(HttpRequestCommand request, CancellationToken ct)
    {
        // When raw text is to be kept, the content is read twice, first as a string and then as
        // the target type, so this relies on the content being readable a second time.
        if (request.PersistRawResponseString)
        { 
            var response = await Deserialize(typeof(string), request.State.Content, ct).ConfigureAwait(false) as string;
       
            request.SetRawData(response);
        }

        var serializedData = await Deserialize(request.PreparedRequest.TypeToSerialize, request.State.Content, ct).ConfigureAwait(false);

        request.SetSerializedData(serializedData);
    }

    /// <summary>
    /// Acts only for failed requests that opted into error parsing and have content. A missing
    /// message or an unparsable error body leaves the error type unchanged; a parse failure is only
    /// logged.
    /// </summary>
    private async Task TryDeserializingError(HttpRequestCommand request, CancellationToken ct)
    {
        if (request.State.IsSuccess)
        {
            return;
        }

        if (!request.ParseErrorResponse || request.State.Content == null)
        {
            return;
        }

        try
        {
            var errorResponse = await _jsonSerializer.DeserializeAsync<ErrorResponse>(request.State.Content, ct).ConfigureAwait(false);
            if (errorResponse?.ErrorMessage != null)
            {
                request.SetSerializedErrorResponse(errorResponse.ErrorMessage);
            }
        }
        catch
        {
            _logger.LogError("Could not parse error response");
        }
    }

    /// <summary>
    /// A successful request without a target type goes to TryDeserializingError, which returns at
    /// once for successes, so nothing is read.
    /// </summary>
    private static bool CanDeserialize(HttpRequestCommand request) =>
        request.State.IsSuccess && request.PreparedRequest.TypeToSerialize != null;

    /// <summary>
    /// string and byte[] targets bypass the JSON serializer and take the content as is; every other
    /// type is deserialized as JSON.
    /// </summary>
    private async Task<object> Deserialize(Type type, HttpContent content, CancellationToken ct)
    {
        if (type == typeof(string))
        {
            return await content.ReadAsStringAsync(ct).ConfigureAwait(false);
        }

        if (type == typeof(byte[]))
        {
            return await content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
        }

        return await _jsonSerializer.DeserializeAsync(type, content, ct).ConfigureAwait(false);
    }
}     
