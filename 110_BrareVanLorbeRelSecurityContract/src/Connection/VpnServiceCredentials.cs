/*
 * Holds a VPN username and password; ToString is overridden to return fixed masked text, so
 * neither value appears when an instance is printed or logged.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Connection
{
    public sealed record VpnServiceCredentials(string Username, string Password)
    {
        public override string ToString() => "[VpnServiceCredentials (masked)]";
    }
}
