using System;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

/// <summary>
/// Object representing request after request builder.
/// </summary>
internal class PreparedRequest
{
    /// <summary>
    /// Type to serialize request content to.
    /// </summary>
    public Type? TypeToSerialize { get; set; }
    /// <summary>
    /// Request base uri.
    /// </summary>
    public BaseUri BaseUri { get; set; } = new BaseUri(string.Empty, string.Empty);
    /// <summary>
    /// Requests headers.
    /// </summary>
    public RequestHeaders Headers { get; set; } = new RequestHeaders();
}
