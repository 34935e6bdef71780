/*
 * A request record with no fields; every instance equals every other, so only its type carries
 * meaning.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Connection
{
    public readonly record struct GetVpnServiceCredentials;
}
