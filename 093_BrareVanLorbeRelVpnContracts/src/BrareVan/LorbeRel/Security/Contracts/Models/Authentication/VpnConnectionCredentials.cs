/*
 * Bundles a username, a SecureString password and a list of per-VPN credentials. The constructor
 * throws on a null username or password and replaces a null list with a new empty one.
 */
using LorbeRel.Core.Models.Vpn;
using System;
using System.Collections.Generic;
using System.Security;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public sealed class VpnConnectionCredentials
{
    public VpnConnectionCredentials(
        string username,
        SecureString password,
        List<VpnCredentials>? vpnCredentials = null)
    {
        ArgumentNullException.ThrowIfNull(username);
        ArgumentNullException.ThrowIfNull(password);

        Username = username;
        Password = password;
        // Because of the empty-list fallback, callers can iterate VpnCredentials without checking
        // it for null.
        VpnCredentials = vpnCredentials ?? new List<VpnCredentials>();
    }

    public string Username { get; }

    public SecureString Password { get; }

    public List<VpnCredentials> VpnCredentials { get; }
}
