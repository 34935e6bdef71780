namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Describes pdp <see cref="DomainPins" /> request error.
/// </summary>
public enum DomainPinError
{
    /// <summary>
    /// Undefined is the first member, so a default-initialized DomainPinError holds it rather than
    /// any real failure kind.
    /// </summary>
    Undefined,
    Unknown,
    UnknownClientError,
    Other,
    Http,
    Network,
    Security,
    CacheUnknown,
    CacheInvalidData,
    CacheUnavailable,
    UnknownHost,
    BadResponse,
}
