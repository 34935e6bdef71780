/*
 * Classifies the local tunnel adapter's state from its IPv4 address and mask. A missing adapter or
 * missing IPv4 properties yields NotReady. A meshnet address equal to MeshnetIpAddress, with a
 * meshnet mask, yields Meshnet or MeshnetMismatch: the result depends on whether the key returned
 * by ClampKey equals the device private key for UserId. A VPN address with a VPN mask yields VPN,
 * and anything else NotReady. UserId and MeshnetIpAddress are settable state that must be assigned
 * before GetAdapterState for the meshnet branch to apply.
 */
namespace BrareVan.LorbeRel.Connection.Telio.Providers;

using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using LegacyConnection.Contracts.Enums;
using Management.Interfaces;
using Meshnet.Interfaces;
using BrareVan.Liberation.OS.Devices.Interfaces;
using Liberation.OS.Extensions;
using global::LorbeRel.Infrastructure.DeviceKeys;

public class ValsaliaAdapterStateProvider : IValsaliaAdapterStateProvider
{
    public int UserId { get; set; }
    /// <summary>
    /// While this stays empty the meshnet branch is skipped. A meshnet adapter then falls through
    /// to the VPN check or NotReady.
    /// </summary>
    public string MeshnetIpAddress { get; set; } = string.Empty;

    private readonly ITelioBase _telioBase;
    private readonly IDeviceKeyProvider _keyProvider;
    private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;

    public ValsaliaAdapterStateProvider(ITelioBase telioBase, IVpnAdapterInformationProvider vpnAdapterInformationProvider, IDeviceKeyProvider keyProvider)
    {
        _telioBase = telioBase;
        _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
        _keyProvider = keyProvider;
    }

    public async Task<ValsaliaAdapterState> GetAdapterState()
    {
        _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out NetworkInterface? valsaLiaInterface);
        if (valsaLiaInterface == null)
        {
            return ValsaliaAdapterState.NotReady;
        }

        var adapterInfo = _vpnAdapterInformationProvider.GetAdapterIPv4Properties(valsaLiaInterface);
        if (adapterInfo == null)
        {
            return ValsaliaAdapterState.NotReady;
        }

        var isMeshnetIP = adapterInfo.Value.IpAddress.IsMeshnetIp();
        var isVpnIP = adapterInfo.Value.IpAddress.IsValsaliaAdapterIp();
        var isMeshnetMask = adapterInfo.Value.Mask.IsMeshnetMask();
        var isVpnMask = adapterInfo.Value.Mask.IsVpnMask();

        // Both keys are fetched before any branch is chosen, so these awaits run even when the
        // result is VPN or NotReady.
        var adapterPrivateKey = _telioBase.ClampKey(await _telioBase.GetPrivateKey());
        var devicePrivateKey = await _keyProvider.GetPrivateKey(UserId);

        // The empty check only guards the default value. A non-empty MeshnetIpAddress that
        // IPAddress.Parse rejects throws out of this method.
        if (isMeshnetIP
            && !string.IsNullOrEmpty(MeshnetIpAddress)
            && adapterInfo.Value.IpAddress.Equals(IPAddress.Parse(MeshnetIpAddress))
            && isMeshnetMask)
        {
            return adapterPrivateKey.Equals(devicePrivateKey)
                ? ValsaliaAdapterState.Meshnet
                : ValsaliaAdapterState.MeshnetMismatch;
        }

        if (isVpnIP && isVpnMask)
        {
            return ValsaliaAdapterState.VPN;
        }

        return ValsaliaAdapterState.NotReady;
    }
}
