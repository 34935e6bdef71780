/*
 * Turns DNS leak protection on or off as VPN status changes, and at service start and stop.
 * HandleVpnStatus enables protection on Connected, or on Exit when the connection is an exit-node
 * connection. It disables protection on Disconnected unless a reconnect is under way. Enabling
 * looks up the VPN config for the connection type, fetches the whitelisted adapters, picks the DNS
 * hosts and any extra server addresses, and then calls one of two Enable overloads on the shared
 * protection object. OnAfterInit and OnBeforeShutdown both disable it, so protection stays off
 * until a connection reports in.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.Meshnet.Service;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using LorbeRel.Service.Contracts.Interfaces.DnsLeakProtection;
using BrareVan.LorbeRel.Startup;
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Shared;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.DnsLeakProtection;

public class DnsLeakProtectionManager
    : IDnsLeakProtectionManager,
      IAfterInit,
      IBeforeShutdown,
      IOrderedStep
{
    private readonly INDivertDnsLeakProtection _dnsLeakProtection;
    private readonly IVpnConfigProvider _vpnConfigProvider;
    private readonly IWhitelistAdaptersProvider _whitelistAdaptersProvider;
    private readonly ILogger<DnsLeakProtectionManager> _logger;

    public DnsLeakProtectionManager(
        INDivertDnsLeakProtection dnsLeakProtection,
        IVpnConfigProvider vpnConfigProvider,
        IWhitelistAdaptersProvider whitelistAdaptersProvider,
        ILogger<DnsLeakProtectionManager> logger)
    {
        _dnsLeakProtection = dnsLeakProtection;
        _vpnConfigProvider = vpnConfigProvider;
        _whitelistAdaptersProvider = whitelistAdaptersProvider;
        _logger = logger;
    }

    /// <summary>
    /// Reads the live state from the underlying protection object instead of a cached flag, so it
    /// reflects failed enables and disables as well.
    /// </summary>
    public bool Enabled => _dnsLeakProtection.IsEnabled();

    public Task OnAfterInit()
    {
        // Protection starts off at init and is switched on only by a later Connected or exit-node
        // Exit status.
        DisableDnsLeakProtection();
        return Task.CompletedTask;
    }

    public Task OnBeforeShutdown(CancellationToken ct)
    {
        DisableDnsLeakProtection();
        return Task.CompletedTask;
    }

    public async Task HandleVpnStatus(VpnStatus vpnStatus)
    {
        switch (vpnStatus.State)
        {
            case VpnState.Connected:
                {
                    await EnableDnsLeakProtection(vpnStatus);
                    break;
                }
            // An Exit status counts only for exit-node connections. Other Exit states, like any
            // state not listed, leave protection unchanged.
            case VpnState.Exit when vpnStatus.Connection.ExitNodeConnection:
                {
                    await EnableDnsLeakProtection(vpnStatus);
                    break;
                }
            case VpnState.Disconnected:
                {
                    // While a reconnect is in progress, the Disconnected status keeps protection
                    // in place across the gap until the next Connected status.
                    if (!vpnStatus.IsReconnecting)
                    {
                        DisableDnsLeakProtection();
                    }
                    break;
                }
        }
    }

    private async Task EnableDnsLeakProtection(VpnStatus vpnStatus)
    {
        // Exceptions from the config lookup, the adapter lookup or the enable call are logged and
        // swallowed, so HandleVpnStatus does not throw from this path.
        try
        {
            var vpnConfig = _vpnConfigProvider.Get(vpnStatus.Connection.ConnectionVpnType);
            var whitelistedAdapters = await _whitelistAdaptersProvider.GetWhitelistedAdapters(vpnConfig);

            // A null or empty adapter list stops here with an error log, and protection stays in
            // whatever state it was already in.
            if (whitelistedAdapters.IsNullOrEmpty())
            {
                _logger.LogError("Unable to enable DNS leak protection, because `whitelistedAdapters` is empty");
                return;
            }

            EnableDnsLeakProtection(vpnStatus, whitelistedAdapters);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error while enabling DNS leak protection.");
        }
    }

    private void EnableDnsLeakProtection(VpnStatus vpnStatus, string[] whitelistedAdapters)
    {
        var dnsHosts = GetWhitelistedDnsHosts(vpnStatus.Connection);
        var additionalHosts = GetNonDnsServerAddresses(vpnStatus);

        if (additionalHosts.Length > 0)
        {
            EnableDnsLeakProtection(whitelistedAdapters, dnsHosts, additionalHosts);
        }
        else
        {
            EnableDnsLeakProtection(whitelistedAdapters, dnsHosts);
        }
    }

    /// <summary>
    /// Returns the VPN server address for DCO adapters under the Others protocol and for the
    /// ValsaLia and CalroRio protocols; for anything else, an unparsable IP or an error, it
    /// returns an empty array.
    /// </summary>
    private IPAddress[] GetNonDnsServerAddresses(VpnStatus vpnStatus)
    {
        var additionalWhitelist = new List<IPAddress>();
        try
        {
            var vpnConnection = vpnStatus.Connection;
            // If Tag is null or not a ConnectionRequest, the cast or the property access throws.
            // The catch below logs it, and an empty array is returned.
            var connectionRequest = (ConnectionRequest)vpnConnection.Tag;

            // Others qualifies only when the adapter name equals Consts.DcoAdapterName. ValsaLia
            // and CalroRio qualify on any adapter.
            if ((connectionRequest.VpnProtocol == VpnProtocol.Others
                && vpnConnection.AdapterName == Consts.DcoAdapterName)
                || connectionRequest.VpnProtocol == VpnProtocol.ValsaLia
                || connectionRequest.VpnProtocol == VpnProtocol.CalroRio)
            {
                // An unparsable ServerIp is skipped without logging, which leaves the list empty.
                if (IPAddress.TryParse(connectionRequest.ServerIp, out var parsedServerIp))
                {
                    additionalWhitelist.Add(parsedServerIp);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error while acquiring additional whitelisted adapters.");
        }

        return additionalWhitelist.ToArray();
    }

    private void EnableDnsLeakProtection(string[] whitelistedAdapters, IPAddress[] dnsHosts)
    {
        _logger.LogInformation("Whitelisted adapters: {whitelistedAdapters}.", whitelistedAdapters.Join(", "));
        _logger.LogDebug("Whitelisted DNS addresses: {dnsHosts}.", dnsHosts.SelectToArray(ip => ip.ToString()).Join(", "));
        _logger.LogInformation("Enabling DNS leak protection, {whitelistedAdaptersCount} adapters with {dnsHostsCount} DNS hosts found.", whitelistedAdapters.Length, dnsHosts.Length);
        _dnsLeakProtection.Enable(whitelistedAdapters, dnsHosts);
    }

    private void EnableDnsLeakProtection(string[] whitelistedAdapters, IPAddress[] dnsHosts, IPAddress[] additionalHosts)
    {
        _logger.LogInformation("Whitelisted adapters: {whitelistedAdapters}.", whitelistedAdapters.Join(", "));
        _logger.LogDebug("Whitelisted DNS addresses: {dnsHosts}.", dnsHosts.SelectToArray(ip => ip.ToString()).Join(", "));
        _logger.LogDebug("Whitelisted additional addresses: {additionalHosts}.", additionalHosts.SelectToArray(ip => ip.ToString()).Join(", "));
        _logger.LogInformation(
            "Enabling DNS leak protection, {whitelistedAdaptersCount} adapters with {dnsHostsCount} DNS hosts and {additionalHostsCount} found.",
            whitelistedAdapters.Length,
            dnsHosts.Length,
            additionalHosts.Length);
        _dnsLeakProtection.Enable(whitelistedAdapters, dnsHosts, additionalHosts);
    }

    /// <summary>
    /// Failures are logged rather than thrown, so init, shutdown and disconnect handling carry on
    /// even if disabling fails.
    /// </summary>
    private void DisableDnsLeakProtection()
    {
        try
        {
            _logger.LogInformation("Disabling DNS leak protection.");
            _dnsLeakProtection.Disable();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error while disabling DNS leak protection.");
        }
    }

    private IPAddress[] GetWhitelistedDnsHosts(VpnConnection vpnConnection)
    {
        // The connection's explicit whitelist takes priority. DnsHosts is parsed only as a
        // fallback when that whitelist is empty.
        if (vpnConnection.WhitelistedDnsAddresses.Length == 0)
        {
            return IPAddressExtensions.ParseIpAddresses(vpnConnection.DnsHosts);
        }

        return vpnConnection.WhitelistedDnsAddresses;
    }

    /// <summary>
    /// The ordering weight this step reports as an IOrderedStep.
    /// </summary>
    public int Weight => 50;
}
