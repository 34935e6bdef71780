/*
 * Holds a resource path in raw and sanitized forms. The one-argument constructor and the implicit
 * string conversion use the same text for both.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

public sealed class ResourceUri(string uri)
{
    public string Unsanitized { get; } = uri;
    public string Sanitized { get; } = uri;
    public ResourceUri(string unsanitized, string sanitized) : this(sanitized)
    {
        Unsanitized = unsanitized;
        Sanitized = sanitized;
    }

    public override string ToString() => Sanitized;

    public static implicit operator ResourceUri(string uri) => new(uri);
}
