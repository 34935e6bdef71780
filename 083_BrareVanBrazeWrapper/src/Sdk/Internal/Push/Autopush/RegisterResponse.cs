namespace BrareVan.BrazeWrapper.Sdk.Internal.Push.Autopush;

/// <summary>
/// Parsed Autopush <c>register</c> reply. <see cref="PushEndpoint"/> is the cryptolib-encrypted capability
/// URL — the opaque identifier we hand to Braze.
/// </summary>
internal record RegisterResponse
{
    public required string ChannelId { get; init; }

    /// <summary>
    /// Copied verbatim from the reply's pushEndpoint. This code never parses or checks it.
    /// </summary>
    public required string PushEndpoint { get; init; }
}
