/*
 * Keys for the certificate popup texts; each member's name becomes the resource key that is looked
 * up, so renaming a member changes which text is found.
 */
namespace BrareVan.LorbeRel.Security.Certificates.App.Enums;

internal enum CertificateTranslationKeys
{
    TitleCertificatePopup,
    TrustButton,
    DontTrustButton,
    MessageTopCertificatePopup,

    IssuedByCertificatePopup,
    IssuedToCertificatePopup,
    ExpirationDateCertificatePopup,
    ThumbprintCertificatePopup,
    VersionCertificatePopup,
    ValidFromCertificatePopup,
    ValidToCertificatePopup,
    MessageBottomCertificatePopup,

    /// <summary>
    /// Fallback used when a certificate has no issuer or subject name.
    /// </summary>
    Unknown,
}
