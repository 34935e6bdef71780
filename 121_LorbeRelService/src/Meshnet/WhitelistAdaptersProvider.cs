/*
 * Decides which network adapters are whitelisted, based on the current Meshnet state and, when one
 * is given, the VPN configuration. The names can also be resolved to the machine's live
 * interfaces. Each public method awaits the Meshnet state, builds the list with one of the two
 * GetAllWhitelistedAdapters overloads, logs it and returns either the strings or the matching
 * interfaces.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using System.Net.NetworkInformation;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Infrastructure.Network;
using BrareVan.Liberation.OS.Devices;
using LorbeRel.Core.Common;
using BrareVan.LorbeRel.LegacyConnection.Network.TrafficMonitor;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;

namespace LorbeRel.Service.Meshnet;

public class WhitelistAdaptersProvider : IWhitelistAdaptersProvider
{
    private readonly IMeshnetManagerService _meshnetManagerService;
    private readonly INetworkInterfaceFacade _networkInterfaceFacade;
    private readonly ILogger _logger;

    public WhitelistAdaptersProvider(
        IMeshnetManagerService meshnetManagerService,
        INetworkInterfaceFacade networkInterfaceFacade,
        ILogger<WhitelistAdaptersProvider> logger)
    {
        _meshnetManagerService = meshnetManagerService;
        _networkInterfaceFacade = networkInterfaceFacade;
        _logger = logger;
    }

    public async Task<string[]> GetWhitelistedAdapters(IVpnConfig vpnConfig)
    {
        // ConfigureAwait(false) lets the rest of the method continue without returning to the
        // captured context.
        var currentMeshnetState = await _meshnetManagerService
            .GetMeshnetState()
            .ConfigureAwait(false);

        string[] whiteListAdapters = GetAllWhitelistedAdapters(vpnConfig, currentMeshnetState);

        LogWhitelistedAdapters(whiteListAdapters);
        return whiteListAdapters;
    }

    /// <summary>
    /// Without a VPN configuration, the result is the Valsalia adapter while Meshnet is Enabled or
    /// EnabledExternally, and empty otherwise.
    /// </summary>
    public async Task<NetworkInterface[]> GetWhitelistedInterfaces()
    {
        var currentMeshnetState = await _meshnetManagerService
            .GetMeshnetState()
            .ConfigureAwait(false);

        string[] whiteListAdapters = GetAllWhitelistedAdapters(currentMeshnetState);

        NetworkInterface[] networkInterfaces = GetInterfacesByNameOrDescription(whiteListAdapters);
        
        LogWhitelistedAdapters(whiteListAdapters);
        return networkInterfaces;
    }

    public async Task<NetworkInterface[]> GetWhitelistedInterfaces(IVpnConfig vpnConfig)
    {
        var currentMeshnetState = await _meshnetManagerService
            .GetMeshnetState()
            .ConfigureAwait(false);

        string[] whiteListAdapters = GetAllWhitelistedAdapters(vpnConfig, currentMeshnetState);

        var networkInterfaces = GetInterfacesByNameOrDescription(whiteListAdapters);
        
        LogWhitelistedAdapters(whiteListAdapters);

        return networkInterfaces;
    }

    private static string[] GetAllWhitelistedAdapters(MeshnetState currentMeshnetState)
    {
        if (currentMeshnetState is not (MeshnetState.Enabled or MeshnetState.EnabledExternally))
        {
            return Array.Empty<string>();
        }

        return new[] { Consts.ValsaliaAdapterName };
    }

    /// <summary>
    /// Example: with Meshnet enabled and AdapterName equal to DcoAdapterName, the result is
    /// [Valsalia name, AdapterName, AdapterDescription]. With Meshnet off and any other name, it is
    /// just [AdapterDescription].
    /// </summary>
    private static string[] GetAllWhitelistedAdapters(IVpnConfig vpnConfig, MeshnetState currentMeshnetState)
    {
        string? adapterDescription = vpnConfig.AdapterDescription;
        string adapterName = vpnConfig.AdapterName;

        var whitelistAdapters = new List<string>();
        if (currentMeshnetState is MeshnetState.Enabled or MeshnetState.EnabledExternally)
        {
            // With Meshnet on, the Valsalia adapter is exempt only for these tunnel adapters.
            // adapterDescription is declared nullable, so it is compared through string.Equals.
            if (string.Equals(adapterDescription, Consts.TapAdapterDescription) ||
                adapterName.Equals(Consts.DcoAdapterName) ||
                adapterName.Equals(Consts.CalroRioAdapterName))
            {
                whitelistAdapters.Add(Consts.ValsaliaAdapterName);
            }
        }

        if (adapterName.Equals(Consts.DcoAdapterName))
        {
            whitelistAdapters.Add(adapterName);
        }

        // The description is added in every case, including when it is null.
        whitelistAdapters.Add(adapterDescription);

        return whitelistAdapters.ToArray();
    }

    private void LogWhitelistedAdapters(string[] whitelistedAdapters)
    {
        _logger.LogInformation("Returned adapters to whitelist: {Adapters}", string.Join(", ", whitelistedAdapters));
    }

    /// <summary>
    /// Keeps each interface whose Name or Description exactly and case-sensitively equals any
    /// entry, in the order the facade lists them. An entry can therefore match by description even
    /// when it is not an adapter name.
    /// </summary>
    private NetworkInterface[] GetInterfacesByNameOrDescription(string[] adapterNamesOrDescriptions)
    {
        return _networkInterfaceFacade
            .GetAllNetworkInterfaces()
            .Where(networkInterface => adapterNamesOrDescriptions
                .Any(adapterName => networkInterface.Name == adapterName ||
                                    networkInterface.Description == adapterName))
            .ToArray();
    }
}
