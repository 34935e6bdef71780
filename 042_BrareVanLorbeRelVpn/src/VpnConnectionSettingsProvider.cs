/*
 * Assembles the VpnConnectionSettings used to start a connection to a chosen server over a chosen
 * protocol. The server's credential list is enriched with the current user's private key, and DNS
 * addresses are read from one of two DNS host sources. Whitelisted DNS addresses come from a third
 * source, and the user name and password are taken from the current user. The two address lists
 * are awaited one after the other, and each is copied to an array before being handed to the
 * settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using BrareVan.LorbeRel.Vpn.DnsWhitelisting;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Vpn;

/// <summary>
/// Obtained through IVpnConnectionSettingsProvider; every dependency is injected, and the logger is
/// created from the factory.
/// </summary>
internal class VpnConnectionSettingsProvider : IVpnConnectionSettingsProvider
{
    private readonly ICurrentUser _currentUser;
    private readonly IDnsHosts _dnsHosts;
    private readonly IMeshnetDnsHosts _meshnetDnsHosts;
    private readonly ILogger _logger;
    private readonly IWhitelistedDnsHosts _whitelistedDnsHosts;

    public VpnConnectionSettingsProvider(
        ICurrentUser currentUser,
        IDnsHosts dnsHosts,
        IMeshnetDnsHosts meshnetDnsHosts,
        ILoggerFactory loggerFactory,
        IWhitelistedDnsHosts whitelistedDnsHosts)
    {
        _currentUser = currentUser;
        _dnsHosts = dnsHosts;
        _meshnetDnsHosts = meshnetDnsHosts;
        _logger = loggerFactory.CreateLogger<VpnConnectionSettingsProvider>();
        _whitelistedDnsHosts = whitelistedDnsHosts;
    }

    /// <summary>
    /// Credentials are enriched before any await, so a missing key or empty list is logged even if
    /// the DNS lookups later fail.
    /// </summary>
    public async Task<VpnConnectionSettings> CreateVpnConnectionSettings(
        ServerDescription serverDescription,
        VpnProtocol vpnProtocol)
    {
        var newCredentials = AddUserCredentials(
            serverDescription.ServerConnectRelatedInfo.VpnCredentials.ToList());
        
        // Exit-node servers take their DNS addresses from the meshnet host source, and all other
        // servers use the regular one. Whether the protocol is a UclLib one is passed into that
        // lookup as well.
        var dnsHosts =
            serverDescription.ServerConnectRelatedInfo.IsExitNode
                ? _meshnetDnsHosts
                : _dnsHosts;

        return new VpnConnectionSettings(
            serverDescription,
            await GetDnsAddresses(dnsHosts.Addresses(vpnProtocol.IsUclLibVpn())),
            await GetDnsAddresses(_whitelistedDnsHosts.Addresses()),
            vpnProtocol,
            newCredentials.ToArray(),
            _currentUser.User.VpnCredentials.Username,
            _currentUser.User.VpnCredentials.Password);
    }

    /// <summary>
    /// Awaits the address task and copies the result into an array.
    /// </summary>
    private static async Task<string[]> GetDnsAddresses(Task<IReadOnlyList<string>> addresses) =>
        (await addresses).ToArray();

    /// <summary>
    /// Writes the user's private key into the metadata of every ValsaLia credential. If there are
    /// no credentials or no key, an error is logged and the list is returned unchanged, so the
    /// connection attempt still goes ahead.
    /// </summary>
    private List<VpnCredentials> AddUserCredentials(List<VpnCredentials> credentials)
    {
        // An empty list is logged as an error but is still returned, so the settings are built
        // with no credentials.
        if (credentials.Count == 0)
        {
            _logger.LogErrorReport(new VpnConnectionCredentialsNotProvidedException("Server credentials list is empty."),
                "Server credentials list is empty.");
            return credentials;
        }

        // The key is read from the signed-in user; both null and empty count as missing.
        var privateKey = _currentUser.User.VpnCredentials.ValsaLiaPrivateKey;
        if (string.IsNullOrEmpty(privateKey))
        {
            _logger.LogErrorReport(
                new VpnConnectionCredentialsNotProvidedException(
                    "Valsalia credentials are not available in user services."),
                "Valsalia credentials are not available in user services.");
            return credentials;
        }

        // Only credentials whose protocol is ValsaLia are touched. The indexer assignment
        // overwrites any existing "private_key" entry, and a list without ValsaLia entries passes
        // through unchanged.
        credentials
            .Where(x => x.Protocol == VpnProtocol.ValsaLia)
            .ForEach(x => x.Metadata["private_key"] = privateKey);

        return credentials;
    }
}
