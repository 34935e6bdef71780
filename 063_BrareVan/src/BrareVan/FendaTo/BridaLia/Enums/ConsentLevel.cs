/*
 * Consent levels that CastHelpers.CastConsentLevel maps one-to-one onto the library's consent
 * enum.
 */
namespace BrareVan.FendaTo.BridaLia.Enums;

public enum ConsentLevel
{
    Advertising = 0,
    All = 1,
    Analytics = 2,
    Essential = 3
}
