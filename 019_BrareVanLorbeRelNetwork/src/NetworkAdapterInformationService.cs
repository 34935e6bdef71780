/*
 * Resolves the machine's main network adapter and its VPN adapters into NetworkAdapterInformation
 * records. The main interface comes from the main-adapter provider, which is asked again when it
 * returns none and resolved to the lowest-metric interface when it returns several; the getter
 * then converts the chosen NetworkInterface. On Windows, the identified variant also requires a
 * Network List Manager network whose connection adapter id equals the adapter's Guid and whose
 * class is identified. The other getters log failures and return null, while the identified
 * variant wraps its failures in NetworkEnumerationException and rethrows.
 */
using System;
using System.Net.NetworkInformation;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using Vanara.PInvoke;
using static Vanara.PInvoke.NetListMgr;
using static Vanara.PInvoke.OleAut32;

namespace BrareVan.LorbeRel.Network;

using BrareVan.LorbeRel.Network.Contracts.Errors;

internal partial class NetworkAdapterInformationService : INetworkAdapterInformationService
{
    /// <summary>
    /// Property-bag key read from each matching network to get its Network List Manager network
    /// class.
    /// </summary>
    private const string NetworkClassPropertyName = "NA_NetworkClass";
    /// <summary>
    /// Counts total attempts, not extra retries: with 3, the provider is queried at most three
    /// times.
    /// </summary>
    private const int GetMainNetworkInterfaceRetryCount = 3;
    private readonly ILogger<NetworkAdapterInformationService> _log;

    private readonly IMainAdapterInformationProvider _adapterInformationProvider;
    private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;
    private readonly INetworkAdapterInformationGetter _networkAdapterGetter;

    public NetworkAdapterInformationService(
        IMainAdapterInformationProvider adapterInformationProvider,
        ILogger<NetworkAdapterInformationService> log,
        IVpnAdapterInformationProvider vpnAdapterInformationProvider,
        INetworkAdapterInformationGetter networkAdapterGetter)
    {
        _log = log;
        _adapterInformationProvider = adapterInformationProvider;
        _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
        _networkAdapterGetter = networkAdapterGetter;
    }

    public NetworkAdapterInformation? GetMainIdentifiedAdapterInformation()
    {
        NetworkAdapterInformation? mainAdapterInformation;

        try
        {
            // This call catches its own failures, including NoAdaptersFoundException after the
            // retries run out, and returns null, so those cases return null here instead of
            // reaching the catch below.
            mainAdapterInformation = GetMainNetworkAdapterInformation();

            if (mainAdapterInformation is null)
            {
                return null;
            }

            // No Network List Manager off Windows: the main adapter counts as identified there.
            if (!OperatingSystem.IsWindows())
            {
                return mainAdapterInformation;
            }

            var manager = (INetworkListManager)new NetworkListManager();
            // Enumerates all networks, connected or not, so a matching network is found whatever
            // its connectivity.
            var networks = manager.GetNetworks(NLM_ENUM_NETWORK.NLM_ENUM_NETWORK_ALL);
            foreach (INetwork network in networks)
            {
                if (NetworkMatchesAdapter(network, mainAdapterInformation))
                {
                    var propertyBag = (IPropertyBag)network;
                    object networkClassValue = null!;
                    propertyBag.Read(NetworkClassPropertyName, ref networkClassValue, null);
                    // The boxed value must be a uint to unbox; any other boxed type throws
                    // InvalidCastException, which the outer catch wraps.
                    var networkClass = (NLM_NETWORK_CLASS)(uint)networkClassValue;

                    // A matching network of any other class is skipped, and the loop goes on to
                    // the remaining networks.
                    if (networkClass is NLM_NETWORK_CLASS.NLM_NETWORK_IDENTIFIED)
                    {
                        _log.LogDebug("Found matching network: `{Network}` ({ID}), class {NetworkClass}.", network.GetName(), network.GetNetworkId(), networkClass);
                        return mainAdapterInformation;
                    }
                }
            }

            // Reached when no network both matches the adapter and is identified, including when
            // there are no networks at all.
            _log.LogWarning("No identified main adapters found!");
            return null;
        }
        catch (Exception navigationException)
        {
            // Every failure from the COM enumeration is wrapped in one exception type, logged as a
            // warning here, and rethrown for the caller to handle.
            var enumException = new NetworkEnumerationException("Failed to enumerate networks via NetworkListManager", navigationException);
            _log.LogWarning(enumException, "Failed to get main identified adapter information; deferring to caller for retry/reporting.");
            throw enumException;
        }
    }

    /// <summary>
    /// Returns null both when no interface is selected and when any step throws; the failure is
    /// sent through the error report logger.
    /// </summary>
    public NetworkAdapterInformation? GetMainNetworkAdapterInformation()
    {
        NetworkAdapterInformation? networkAdapterInformation = null;

        _log.LogDebug("Retrieving main adapter information...");

        try
        {
            var broadcastInterface = GetMainNetworkInterface();
            if (broadcastInterface != null)
            {
                networkAdapterInformation = _networkAdapterGetter.GetNetworkAdapterInformation(broadcastInterface);
            }
        }
        catch (Exception ex)
        {
            _log.LogErrorReport(ex, "Failed to get main network adapter information");
        }

        return networkAdapterInformation;
    }

    public NetworkAdapterInformation? GetValsaliaNetworkAdapterInformation()
    {
        try
        {
            // The result of the Try call is ignored; the null check on the out value alone decides
            // whether the getter runs.
            _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out var valsaliaInterface);
            return valsaliaInterface == null
                ? null
                : _networkAdapterGetter.GetNetworkAdapterInformation(valsaliaInterface);
        }
        catch (Exception ex)
        {
            _log.LogErrorReport(ex, "Failed to get valsalia adapter information: ");
            return null;
        }
    }

    public NetworkAdapterInformation? GetLorbeRelTapNetworkAdapterInformation()
    {
        try
        {
            _vpnAdapterInformationProvider.TryGetLorbeRelTapAdapterInterface(out var valsaLiaAdapter);
            return valsaLiaAdapter == null
                ? null
                : _networkAdapterGetter.GetNetworkAdapterInformation(valsaLiaAdapter);
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to get tap adapter information: ");
            return null;
        }
    }

    /// <summary>
    /// Adapters are tried in a fixed order: Valsalia, then Dco, then Tap, then CalroRio. The first
    /// one that exists and routes all packets wins. For example, if Valsalia exists but does not
    /// route all packets and Tap does, Tap is returned. If none qualifies, null is returned.
    /// </summary>
    public NetworkAdapterInformation? GetActiveVpnNetworkAdapterInformation()
    {
        try
        {
            _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out var vpnInterface);
            if ((vpnInterface != null) && vpnInterface.IsRoutingAllPackets())
            {
                return _networkAdapterGetter.GetNetworkAdapterInformation(vpnInterface);
            }

            _vpnAdapterInformationProvider.TryGetLorbeRelDcoAdapterInterface(out vpnInterface);
            if ((vpnInterface != null) && vpnInterface.IsRoutingAllPackets())
            {
                return _networkAdapterGetter.GetNetworkAdapterInformation(vpnInterface);
            }

            _vpnAdapterInformationProvider.TryGetLorbeRelTapAdapterInterface(out vpnInterface);
            if ((vpnInterface != null) && vpnInterface.IsRoutingAllPackets())
            {
                return _networkAdapterGetter.GetNetworkAdapterInformation(vpnInterface);
            }

            _vpnAdapterInformationProvider.TryGetCalroRioAdapterInterface(out vpnInterface);
            if ((vpnInterface != null) && vpnInterface.IsRoutingAllPackets())
            {
                return _networkAdapterGetter.GetNetworkAdapterInformation(vpnInterface);
            }

            return null;
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to get vpn adapter information: ");
            return null;
        }
    }

    /// <summary>
    /// A network matches when any of its connections reports an adapter id equal to the adapter's
    /// Guid. Enumeration failures are logged and count as no match, so the caller's loop moves on
    /// to the next network.
    /// </summary>
    private bool NetworkMatchesAdapter(INetwork network, NetworkAdapterInformation adapterInformation)
    {
        try
        {
            foreach (object networkConnectionObj in network.GetNetworkConnections())
            {
                var networkConnection = (INetworkConnection)networkConnectionObj;
                if (networkConnection.GetAdapterId().Equals(adapterInformation.Guid))
                {
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            _log.LogErrorReport(new NetworkEnumerationException("Unable to enumerate network.", ex), "Unable to enumerate network");
        }

        return false;
    }

    /// <summary>
    /// The main interface: the only filtered one, or the best of several. Asked again up to
    /// GetMainNetworkInterfaceRetryCount times while none qualifies, then reported as not found.
    /// </summary>
    private NetworkInterface? GetMainNetworkInterface()
    {
        // There is no delay between attempts. For example, provider results of none, none, then
        // one return that one on attempt 3. None three times throws, carrying the last snapshot of
        // the filtered and all interfaces.
        for (var attempt = 1; ; attempt++)
        {
            var mainAdapter = _adapterInformationProvider.GetMainNetworkInterface();
            if (mainAdapter.FilteredInterfaces.Length == 1)
                return mainAdapter.FilteredInterfaces[0];
            if (mainAdapter.FilteredInterfaces.Length > 1)
                return SelectBestNetworkInterface(mainAdapter.FilteredInterfaces, mainAdapter.AllNetworkInterfaces);
            if (attempt >= GetMainNetworkInterfaceRetryCount)
                throw new NoAdaptersFoundException("No main adapter found", mainAdapter.FilteredInterfaces, mainAdapter.AllNetworkInterfaces, null);
        }
    }

    /// <summary>
    /// Several filtered interfaces are resolved to the provider's lowest-metric choice. The
    /// WrongAdapterInfoException is only logged as an error report each time this happens; it is
    /// not thrown, and the choice is still returned.
    /// </summary>
    private NetworkInterface? SelectBestNetworkInterface(NetworkInterface[] filteredNetworkInterfaces, NetworkInterface[] allNetworkInterfaces)
    {
        var bestFilteredNetworkInterface = _adapterInformationProvider.GetLowestMetricNetworkInterface(filteredNetworkInterfaces);

        _log.LogErrorReport(
            new WrongAdapterInfoException(
                "Multiple adapters found",
                filteredNetworkInterfaces,
                allNetworkInterfaces,
                bestFilteredNetworkInterface), "Multiple adapters found");

        return bestFilteredNetworkInterface;
    }
}
