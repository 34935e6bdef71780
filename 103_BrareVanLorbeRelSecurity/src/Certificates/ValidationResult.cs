namespace BrareVan.LorbeRel.Security.Certificates;

/// <summary>
/// Represents result after certificate chain validation.
/// </summary>
internal enum ValidationResult
{
    /// <summary>
    /// Certificate is valid.
    /// </summary>
    Success,

    /// <summary>
    /// Exception during validation process occured.
    /// </summary>
    ExceptionOccured,

    /// <summary>
    /// Chain is empty.
    /// </summary>
    ChainEmpty,

    /// <summary>
    /// Root certificate is completely missing.
    /// </summary>
    RootCertificateMissing,

    /// <summary>
    /// Root certificate is untrusted - not in Local Machine trusted certificate storage.
    /// </summary>
    RootCertificateUntrusted,

    /// <summary>
    /// Root MockApi certificate is missing, it is intentionally hardcoded into application bundle to check whether
    /// proxy certificate is used by global hooks on endpoints by pdp service.
    /// </summary>
    MockApiRootCertificateMissing,

    /// <summary>
    /// Last(furthest from root) certificate is missing.
    /// </summary>
    LastCertificateMissing,

    /// <summary>
    /// Last (furthest from root) certificate is not trusted. This may indicate that there is an intermediary
    /// certificate - e.g. case when a company app trust all their hosts by intermediate certificate of company.
    /// </summary>
    LastCertificateUntrusted,
}
