using System;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

internal sealed class PreparedUri
{
    private const string HttpsSchemePart = "https://";

    public string Sanitized { get; }
    public Uri Unsanitized { get; }

    public PreparedUri(BaseUri baseUri, ResourceUri resourceUri)
    {
        ArgumentNullException.ThrowIfNull(resourceUri);

        // Only the unsanitized string becomes a Uri, so a malformed address throws here; the
        // sanitized form is kept as plain text for logs.
        Unsanitized = new Uri(HttpsSchemePart + baseUri.Value + "/" + resourceUri.Unsanitized);
        Sanitized = HttpsSchemePart + baseUri.Value + "/" + resourceUri.Sanitized;
    }

    /// <summary>
    /// Returns the masked form, so a PreparedUri placed in a log message never shows masked values.
    /// </summary>
    public override string ToString() => Sanitized;

    /// <summary>
    /// The URI for the encrypted DNS path. The HTTPS scheme, the path and the query stay untouched.
    /// </summary>
    public Uri ToEncryptedDnsUri() =>
        new UriBuilder(Unsanitized) { Scheme = Uri.UriSchemeHttps }.Uri;
}
