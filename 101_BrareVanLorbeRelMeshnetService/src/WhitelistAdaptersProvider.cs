/*
 * Works out which network adapters, by name or description, are whitelisted for the current VPN
 * configuration and mesh state. Each public method first awaits the mesh state, then builds the
 * adapter list with one of two static rules depending on whether a VPN config is given. It logs
 * the list, and either returns the strings or resolves them to system interfaces whose Name or
 * Description equals one of them.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Common;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Network.Contracts;

namespace BrareVan.LorbeRel.Meshnet.Service;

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

    public async Task<string[]> GetWhitelistedAdapters(IVpnConfig? vpnConfig)
    {
        var meshnetState = await _meshnetManagerService.GetMeshnetState().ConfigureAwait(false);
        var whitelistedAdapters = vpnConfig is null
            ? GetAllWhitelistedAdapters(meshnetState)
            : GetAllWhitelistedAdapters(vpnConfig, meshnetState);
        LogWhitelistedAdapters(whitelistedAdapters);
        return whitelistedAdapters;
    }

    /// <summary>
    /// Uses the no-config rule, so the result holds at most the ValsaLia interface, and only while
    /// the mesh is on or updating.
    /// </summary>
    public async Task<NetworkInterface[]?> GetWhitelistedInterfaces()
    {
        var meshnetState = await _meshnetManagerService.GetMeshnetState().ConfigureAwait(false);
        var whitelistedAdapters = GetAllWhitelistedAdapters(meshnetState);
        var networkInterfaces = GetInterfacesByNameOrDescription(whitelistedAdapters);
        LogWhitelistedAdapters(whitelistedAdapters);

        return networkInterfaces;
    }

    public async Task<NetworkInterface[]?> GetWhitelistedInterfaces(IVpnConfig vpnConfig)
    {
        var meshnetState = await _meshnetManagerService.GetMeshnetState().ConfigureAwait(false);
        var whitelistedAdapters = GetAllWhitelistedAdapters(vpnConfig, meshnetState);
        var networkInterfaces = GetInterfacesByNameOrDescription(whitelistedAdapters);
        LogWhitelistedAdapters(whitelistedAdapters);

        return networkInterfaces;
    }

    /// <summary>
    /// Without a VPN config only the ValsaLia tunnel is exempted, and only while the mesh is
    /// enabled or updating.
    /// </summary>
    private static string[] GetAllWhitelistedAdapters(MeshnetState currentMeshnetState)
    {
        if (currentMeshnetState is not (MeshnetState.On or MeshnetState.Updating))
        {
            return Array.Empty<string>();
        }

        return new[] { Consts.ValsaliaAdapterName};
    }

    /// <summary>
    /// Example: a DCO adapter with the mesh on gives [ValsaLia name, DCO name, the config's
    /// description], while a TAP adapter with the mesh off gives just [TAP description]. Duplicates
    /// are not removed.
    /// </summary>
    private static string[] GetAllWhitelistedAdapters(IVpnConfig? vpnConfig, MeshnetState currentMeshnetState)
    {
        var adapterDescription = vpnConfig.AdapterDescription;
        var adapterName = vpnConfig.AdapterName;
        var adaptersToWhitelist = new System.Collections.Generic.List<string>();
        if (currentMeshnetState is (MeshnetState.On or MeshnetState.Updating))
        {
            // On TAP, DCO or CalroRio connections the mesh still runs over ValsaLia, so that
            // adapter is added alongside the VPN one.
            if (adapterDescription.Equals(Consts.TapAdapterDescription) ||
                adapterName.Equals(Consts.DcoAdapterName) ||
                adapterName.Equals(Consts.CalroRioAdapterName))
            {
                adaptersToWhitelist.Add(Consts.ValsaliaAdapterName);
            }
        }

        // A DCO adapter is listed by name as well as by its description.
        if (adapterName.Equals(Consts.DcoAdapterName))
        {
            adaptersToWhitelist.Add(adapterName);
        }

        // The config's adapter description is included for every config, whatever the mesh state.
        adaptersToWhitelist.Add(adapterDescription);

        return adaptersToWhitelist.ToArray();
    }

    private void LogWhitelistedAdapters(string[] whitelistedAdapters)
    {
        _logger.LogInformation("Returned adapters to whitelist: {Adapters}",
            string.Join(", ", whitelistedAdapters));
    }

    /// <summary>
    /// Each entry may match either Name or Description by exact ordinal comparison, so names and
    /// descriptions can be mixed in one list; an empty list yields an empty array.
    /// </summary>
    private NetworkInterface[] GetInterfacesByNameOrDescription(string[] adapterNamesOrDescriptions) =>
        _networkInterfaceFacade.GetAllNetworkInterfaces()
            .Where(networkInterface => adapterNamesOrDescriptions.Any(adapterName =>
                networkInterface.Name == adapterName || networkInterface.Description == adapterName
                )).ToArray();
}
