namespace BrareVan.BrazeWrapper.Sdk.Internal.Push.Autopush;

/// <summary>Parsed Autopush <c>hello</c> reply (the UAID we present on reconnect).</summary>
internal record HelloResponse
{
    /// <summary>
    /// Taken as given from the reply's uaid field.
    /// </summary>
    public required string Uaid { get; init; }
}
