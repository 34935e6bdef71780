/*
 * Contract that checks a config file and reports why it fails.
 */
namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;

internal interface IOpenVpnConfigSecurityValidator
{
    bool IsValid(string file, out string reason);
}
