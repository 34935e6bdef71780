/*
 * Classifies the ValsaLia adapter as Down, Vpn, Meshnet or OldMeshnet. It judges from the
 * adapter's IPv4 address and mask, the current Telio adapter type, and whether the adapter's
 * clamped private key matches the key saved for the user. An adapter that is absent or has no IPv4
 * properties is Down. Meshnet conditions are tested before VPN conditions, and anything matching
 * neither is also Down.
 */
using System.Net;
using System.Threading.Tasks;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.Telio.Meshnet.Interfaces;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.Extensions;
using DraviRel.Telio;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

namespace Liberation.Vpn.Telio.Providers;

public class ValsaliaAdapterStateProvider : IValsaliaAdapterStateProvider
{
    private readonly ITelioBase _telioBase;
    private readonly IMeshnetKeyProvider _keyProvider;
    private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;

    public ValsaliaAdapterStateProvider(
        ITelioBase telioBase,
        IVpnAdapterInformationProvider vpnAdapterInformationProvider,
        IMeshnetKeyProvider keyProvider)
    {
        _telioBase = telioBase;
        _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
        _keyProvider = keyProvider;
    }

    public async Task<ValsaliaAdapterState> GetAdapterState(string peerIpAddress, int userId)
    {
        var adapterInfo = _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out var adapter)
            ? _vpnAdapterInformationProvider.GetAdapterIPv4Properties(adapter) : null;
        if (adapterInfo is null)
        {
            return ValsaliaAdapterState.Down;
        }

        var isMeshnetIP = adapterInfo.Value.IpAddress.IsMeshnetIp();
        var isVpnIP = adapterInfo.Value.IpAddress.IsValsaliaAdapterIp();
        var isMeshnetMask = adapterInfo.Value.Mask.IsMeshnetMask();
        var isVpnMask = adapterInfo.Value.Mask.IsVpnMask();
        
        // The key read from Telio goes through ClampKey before it is compared with the saved key
        // in the meshnet branch.
        var adapterPrivateKey = _telioBase.ClampKey(await _telioBase.GetPrivateKey());
        // This call can itself generate and store a new pair when no saved pair matches userId.
        // The adapter key then differs from it, so a running meshnet is reported as OldMeshnet.
        var savedPrivateKey = await _keyProvider.GetPrivateKey(userId);

        // Meshnet needs the adapter address to equal peerIpAddress. Because of short-circuiting,
        // peerIpAddress is parsed only when the address is a meshnet IP. An unparsable value then
        // makes IPAddress.Parse throw FormatException.
        var meshNetTelioRunning = isMeshnetIP &&
            (adapterInfo.Value.IpAddress.Equals(IPAddress.Parse(peerIpAddress))) &&
            isMeshnetMask &&
            _telioBase.CurrentTelioAdapterType == TelioAdapterType.Meshnet;

        if (meshNetTelioRunning)
        {
            // A matching key means the adapter runs with this user's saved keys. A different key
            // marks a meshnet session set up with other keys.
            return adapterPrivateKey.Equals(savedPrivateKey) ? ValsaliaAdapterState.Meshnet : ValsaliaAdapterState.OldMeshnet;
        }

        // This branch is also reached when the address and mask are meshnet-like but the peer
        // address or the Telio adapter type does not match.
        if (isVpnIP && isVpnMask)
        {
            return ValsaliaAdapterState.Vpn;
        }

        return ValsaliaAdapterState.Down;
    }
}
