/*
 * Holds two certificate thumbprints as hex string constants shared across the service.
 */
namespace ThreatProtectionService;

static class CertificateThumbprints
{
    public const string Thumbprint1 = "6c8460c71705a019f5f78af957a57e55d564fb3a";
    public const string Thumbprint2 = "47b77b8d91fe90dec43731694f8d2e561dbeed08";
}
