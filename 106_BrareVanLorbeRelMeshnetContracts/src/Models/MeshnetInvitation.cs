/*
 * An immutable invitation holding an email, a token and an expiry kept as an unparsed string. Os
 * falls back to DeviceType.Unknown when omitted.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

public class MeshnetInvitation(string email, string token, string expiresAt, DeviceType os = DeviceType.Unknown)
{
    public string Email { get; } = email;
    public string Token { get; } = token;
    public string ExpiresAt { get; } = expiresAt;
    public DeviceType Os { get; } = os;
}
