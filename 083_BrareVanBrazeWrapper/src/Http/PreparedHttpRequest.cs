using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;

namespace BrareVan.BrazeWrapper.Http;

/// <summary>
/// Represents a prepared HTTP request, containing the HTTP method, request URI, content, and headers.
/// </summary>
public sealed record PreparedHttpRequest
{
    /// <summary>
    /// Gets or sets the HTTP method for the request.
    /// </summary>
    public required HttpMethod Method { get; set; }

    /// <summary>
    /// Gets or sets the request URI for the request.
    /// </summary>
    public required Uri RequestUri { get; set; }

    /// <summary>
    /// Gets or sets the HTTP content for the request.
    /// </summary>
    public required HttpContent Content { get; set; }

    /// <summary>
    /// Gets or sets the dictionary of headers for the request.
    /// </summary>
    internal Dictionary<string, string> HeadersDictionary { get; set; } = new();

    /// <summary>
    /// Gets the read-only dictionary of headers for the request.
    /// </summary>
    public IReadOnlyDictionary<string, string> Headers => HeadersDictionary;

    /// <summary>
    /// Callers must still set Method, RequestUri and Content through an initializer.
    /// </summary>
    public PreparedHttpRequest()
    {
    }

    /// <summary>
    /// Copy constructor for `with`. The headers dictionary and content are shared, not copied, so
    /// editing headers on a copy also changes the original.
    /// </summary>
    [SetsRequiredMembers]
    private PreparedHttpRequest(PreparedHttpRequest original)
    {
        Method = original.Method;
        RequestUri = original.RequestUri;
        Content = original.Content;
        // Both records now point at the same mutable dictionary that backs Headers.
        HeadersDictionary = original.HeadersDictionary;
    }
}
