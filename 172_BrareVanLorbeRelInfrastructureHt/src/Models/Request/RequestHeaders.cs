using System.Collections.Generic;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

/// <summary>
/// Provides methods to set different HTTP request headers.
/// </summary>
internal class RequestHeaders
{
    /// <summary>
    /// Header names are used as dictionary keys; each setter overwrites an earlier value instead of
    /// adding a second one.
    /// </summary>
    private const string Host = "Host";

    private const string AuthorizationHeader = "Authorization";
    /// <summary>
    /// The token is placed after a fixed "Bearer token:" prefix; for token "abc" the header becomes
    /// "Bearer token:abc".
    /// </summary>
    private const string AuthorizationHeaderTemplate = "Bearer token:{0}";
    private const string UserAgent = "User-Agent";
    /// <summary>
    /// A non-standard header sent together with User-Agent; it is set separately through
    /// SetMelranexAgent.
    /// </summary>
    private const string MelranexAgent = "Melranex-Agent";

    /// <summary>
    /// Setting the same key on a retry keeps the header value unchanged between attempts.
    /// </summary>
    private const string IdempotencyKey = "Idempotency-Key";

    /// <summary>
    /// Sets the value for the <c>Host</c> header.
    /// </summary>
    /// <param name="host">The value to set.</param>
    public void SetHost(string host) => Values[Host] = host;

    /// <summary>
    /// Sets the value for the <c>Authorization</c> header.
    /// </summary>
    /// <param name="token">The token to set.</param>
    public void SetAuthorization(string token)
        => Values[AuthorizationHeader] = string.Format(AuthorizationHeaderTemplate, token);

    /// <summary>
    /// Sets the value for the <c>User-Agent</c> header.
    /// </summary>
    /// <param name="value">The value to set.</param>
    public void SetUserAgent(string value) => Values[UserAgent] = value;

    /// <summary>
    /// Sets the value for the <c>Melranex-Agent</c> header.
    /// </summary>
    /// <param name="value">The value to set.</param>
    public void SetMelranexAgent(string value) => Values[MelranexAgent] = value;


    /// <summary>
    /// Sets the value for the <c>Idempotency-Key</c> header.
    /// </summary>
    /// <param name="value">The value to set.</param>
    public void SetIdempotency(string value) => Values[IdempotencyKey] = value;

    /// <summary>
    /// Gets dictionary of headers with keys and values.
    /// </summary>
    public readonly Dictionary<string, string> Values = new();
}
