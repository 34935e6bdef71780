using System;
using System.Net;
using System.Net.Http;

using BrareVan.BrazeWrapper.Models.Abstract;

namespace BrareVan.BrazeWrapper.Http.Models;

/// <summary>
/// Owns the response message. Disposing this record disposes the message and its content, so read
/// the payload first.
/// </summary>
internal record HttpResponse : IDisposable
{
    /// <summary>
    /// Gets the HTTP request associated with this response.
    /// </summary>
    public required HttpRequest Request { get; init; }

    /// <summary>
    /// Gets the native HTTP response message.
    /// </summary>
    public required HttpResponseMessage Response { get; init; }

    /// <summary>
    /// Gets the status code of the HTTP response.
    /// </summary>
    public required HttpStatusCode StatusCode { get; init; }

    /// <inheritdoc/>
    public void Dispose()
    {
        // HttpRequest content is not disposed here, only the response.
        Response.Dispose();
    }
}

/// <summary>
/// Typed variant whose payload has already been deserialized, so it stays usable after Dispose.
/// </summary>
internal record HttpResponse<T> : HttpResponse
    where T : BaseHttpResponsePayload
{
    /// <summary>
    /// Gets the payload data from the HTTP response.
    /// </summary>
    public required T Payload { get; init; }
}
