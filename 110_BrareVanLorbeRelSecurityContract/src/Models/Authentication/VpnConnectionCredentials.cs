/*
 * Groups a username and a SecureString password with an optional list of VpnCredentials; the
 * constructor checks both credentials with Guard before storing them.
 */
using System.Collections.Generic;
using System.Security;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public sealed class VpnConnectionCredentials
{
    public VpnConnectionCredentials(string username, SecureString password, List<VpnCredentials>? vpnCredentials = null)
    {
        Guard.NotEmpty(username);
        Guard.NotNull(password);
        Username = username;
        Password = password;
        // A null list becomes a new empty list, so VpnCredentials is never null; a list that is
        // passed in is kept by reference, not copied.
        VpnCredentials = vpnCredentials ?? [];
    }

    public string Username { get; }

    public SecureString Password { get; }

    public List<VpnCredentials> VpnCredentials { get; }
}
