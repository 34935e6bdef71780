/*
 * Judges a config file and returns whether it is valid, giving a reason through the out parameter.
 */
namespace BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;


public interface IOpenVpnConfigSecurityValidator
{
    bool IsValid(string file, out string reason);
}
