/*
 * Classifies the local VPN adapter as Disabled, Ready, Obsolete or Vpn. It looks up the adapter
 * and its IPv4 address and mask, then compares telio's clamped private key with the stored key for
 * UserId. Ready or Obsolete is returned only when the adapter has a meshnet address and mask and
 * its address equals MeshnetIpAddress; the key comparison decides between the two. Otherwise a VPN
 * address with a VPN mask gives Vpn, and anything else gives Disabled. Callers set
 * MeshnetIpAddress and UserId before calling GetAdapterState.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.Extensions;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using LorbeRel.Infrastructure.DeviceKeys;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Providers;

public class ValsaliaAdapterStateProvider : IValsaliaAdapterStateProvider
{
    private readonly ITelioBase _telioBase;
    private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;
    private readonly IDeviceKeyProvider _keyProvider;

    public string? MeshnetIpAddress { get; set; }

    public int UserId { get; set; }

    public async Task<ValsaliaAdapterState> GetAdapterState()
    {
        // The boolean result is ignored; a null adapter is what signals that none was found.
        _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out var adapter);
        if (adapter == null)
        {
            return ValsaliaAdapterState.Disabled;
        }
        var ipv4AdapterProperties = _vpnAdapterInformationProvider.GetAdapterIPv4Properties(adapter);
        if (ipv4AdapterProperties == null)
        {
            return ValsaliaAdapterState.Disabled;
        }

        var adapterProperties = ipv4AdapterProperties.Value;

        var isMeshnetIP = adapterProperties.IpAddress.IsMeshnetIp();
        var isVpnIP = adapterProperties.IpAddress.IsValsaliaAdapterIp();
        var isMeshnetMask = adapterProperties.Mask.IsMeshnetMask();
        var isVpnMask = adapterProperties.Mask.IsVpnMask();

        // Both keys are fetched before the address checks, so the lookups run even when the result
        // turns out to be Vpn or Disabled.
        var adapterPrivateKey = _telioBase.ClampKey(await _telioBase.GetPrivateKey().ConfigureAwait(false));
        var dbPrivateKey = await _keyProvider.GetPrivateKey(UserId);

        if (isMeshnetIP && !string.IsNullOrEmpty(MeshnetIpAddress) && adapterProperties.IpAddress.Equals(System.Net.IPAddress.Parse(MeshnetIpAddress)) && isMeshnetMask)
        {
            return adapterPrivateKey.Equals(dbPrivateKey) ? ValsaliaAdapterState.Ready : ValsaliaAdapterState.Obsolete;
        }

        return isVpnIP && isVpnMask ? ValsaliaAdapterState.Vpn : ValsaliaAdapterState.Disabled;
    }
}
