using System;
using System.Net.Http;

using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Sdk.Configuration.Internal;

namespace BrareVan.BrazeWrapper.Http.Models;

/// <summary>
/// Everything needed to send one request. Executor, Headers and Payload are settable so that a
/// retry can reuse the same record with a new attempt or a new executor.
/// </summary>
internal record HttpRequest
{
    /// <summary>
    /// Gets the executor associated with this HTTP request.
    /// </summary>
    public required IHttpRequestExecutor Executor { get; set; }

    /// <summary>
    /// Gets the HTTP method of the request.
    /// </summary>
    public required HttpMethod Method { get; init; }

    /// <summary>
    /// Gets the endpoint URL for the HTTP request.
    /// </summary>
    public required string Endpoint { get; init; }

    /// <summary>
    /// Gets the SDK configuration containing the API key, device ID, SDK version, and <see cref="Uri"/>s.
    /// </summary>
    public required BrazeConfiguration Config { get; init; }

    /// <summary>
    /// Gets the headers for the HTTP request.
    /// </summary>
    public required RequestHeaders Headers { get; set; }

    /// <summary>
    /// Gets the payload for the HTTP request.
    /// </summary>
    public required BaseHttpRequestPayload Payload { get; set; }
}
