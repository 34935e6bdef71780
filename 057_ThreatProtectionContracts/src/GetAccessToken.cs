/*
 * Message asking for an access token, optionally forcing a renewal.
 */
namespace ThreatProtection.Contracts
{
    public record struct GetAccessToken(bool ForceRenewal);
}
