/*
 * Configures IPv4 settings on one interface, chosen by index. Address assignment goes through
 * INetworkManagement and then polls the IP Helper unicast address table every 50 ms until the new
 * address is listed and its duplicate address detection state is Preferred. The DAD and MTU
 * changes read the interface row with GetIpInterfaceEntry, change one field and write the row back
 * with SetIpInterfaceEntry. Native calls go through the injected IPInvoke and waiting goes through
 * the injected TimeProvider, so both can be substituted.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities.Win32;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Networking.WinSock;
using Windows.Win32.NetworkManagement.IpHelper;

namespace BrareVan.LorbeRel.NetworkConfiguration.InterfaceManagement;

[SupportedOSPlatform("windows6.0.6000")]
internal class InterfaceManager : IInterfaceManager
{
    private const int IpAddressPollingIntervalMilliseconds = 50;
    private readonly INetworkManagement _networkManagement;
    private readonly IPInvoke _pInvoke;
    private readonly TimeProvider _timeProvider;

    public InterfaceManager(
        INetworkManagement networkManagement,
        IPInvoke pInvoke,
        TimeProvider timeProvider = null)
    {
        _networkManagement = networkManagement;
        _pInvoke = pInvoke;
        // Without a provider, the polling delays use real time.
        _timeProvider = timeProvider ?? TimeProvider.System;
    }

    public Task<Results.ErrorMessage> SetIpAddressAsync(uint interfaceIndex, IPAddress address, uint prefix, CancellationToken ct)
    {
        // Turns a prefix length into a mask: 24 gives (-1) << 8 = 0xFFFFFF00, which is swapped to
        // network order and laid out as the bytes 255.255.255.0. Zero is special-cased because C#
        // masks an int shift count to five bits, so -1 << 32 would stay -1 and give
        // 255.255.255.255.
        var subnetMask = new IPAddress(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(prefix == 0 ? 0 : (-1) << (32 - (int)prefix))));
        return SetIpAddressAsync(interfaceIndex, address, subnetMask, ct);
    }

    public async Task<Results.ErrorMessage> SetIpAddressAsync(uint interfaceIndex, IPAddress address, IPAddress subnetMask, CancellationToken ct)
    {
        var errors = await _networkManagement.SetIpWithFallback(interfaceIndex, address.ToString(), subnetMask.ToString())
            .ConfigureAwait(false);

        // All fallback errors are joined, one per line, into a single IpSetupError message.
        if (errors.Length != 0)
        {
            var message = string.Join(Environment.NewLine, errors.Select(error => error.Message));
            return new Results.ErrorMessage(message, ErrorCode.IpSetupError);
        }

        // Cancellation is first checked here, after the address was applied. The wait below ends
        // only when the address reaches Preferred or ct is cancelled, with no other timeout.
        ct.ThrowIfCancellationRequested();
        await WaitForIpAddressAsync(interfaceIndex, address, true, ct).ConfigureAwait(false);
        return Results.ErrorMessage.Empty;
    }

    public Results.ErrorMessage DisableDuplicateAddressDetection(uint interfaceIndex)
    {
        var row = new MIB_IPINTERFACE_ROW()
        {
            InterfaceIndex = interfaceIndex,
            Family = ADDRESS_FAMILY.AF_INET,
        };

        // The current row is read first so that writing it back changes only the fields set below.
        var error = _pInvoke.GetIpInterfaceEntry(ref row);
        if (error != WIN32_ERROR.NO_ERROR)
        {
            // Turns the WIN32_ERROR code into the system's message text.
            var strError = Marshal.GetPInvokeErrorMessage((int)(uint)error);
            return new Results.ErrorMessage($"Unable to get interface {interfaceIndex}: {strError}", ErrorCode.IpSetupError);
        }

        // Zero DAD transmissions means the stack sends no duplicate address probes for addresses
        // on this interface.
        row.DadTransmits = 0;
        // SetIpInterfaceEntry rejects an IPv4 row whose SitePrefixLength is nonzero, so the field
        // is cleared after the read.
        row.SitePrefixLength = 0;

        error = _pInvoke.SetIpInterfaceEntry(ref row);
        if (error != WIN32_ERROR.NO_ERROR)
        {
            var strError = Marshal.GetPInvokeErrorMessage((int)(uint)error);
            return new Results.ErrorMessage(
                $"Unable to disable DAD on interface {interfaceIndex}: {strError}",
                ErrorCode.IpSetupError);
        }

        return Results.ErrorMessage.Empty;
    }

    public Results.ErrorMessage SetInterfaceMTU(uint interfaceIndex, uint mtu)
    {
        var row = new MIB_IPINTERFACE_ROW()
        {
            InterfaceIndex = interfaceIndex,
            Family = ADDRESS_FAMILY.AF_INET,
        };

        var error = _pInvoke.GetIpInterfaceEntry(ref row);
        if (error != WIN32_ERROR.NO_ERROR)
        {
            var strError = Marshal.GetPInvokeErrorMessage((int)(uint)error);
            return new Results.ErrorMessage($"Unable to get interface {interfaceIndex}: {strError}", ErrorCode.IpSetupError);
        }

        // Same read-modify-write as the DAD change, this time changing only NlMtu.
        row.NlMtu = mtu;
        row.SitePrefixLength = 0;

        error = _pInvoke.SetIpInterfaceEntry(ref row);
        if (error != WIN32_ERROR.NO_ERROR)
        {
            var strError = Marshal.GetPInvokeErrorMessage((int)(uint)error);
            return new Results.ErrorMessage(
                $"Unable to set interface {interfaceIndex} MTU to {mtu}: {strError}",
                ErrorCode.IpSetupError);
        }

        return Results.ErrorMessage.Empty;
    }

    /// <summary>
    /// Polling loop. With requireDadPreferred set to false, the address is accepted as soon as it
    /// is listed, in any DAD state.
    /// </summary>
    private async Task WaitForIpAddressAsync(uint interfaceIndex, IPAddress expected, bool requireDadPreferred = true, CancellationToken ct = default)
    {
        TimeSpan interval = TimeSpan.FromMilliseconds(IpAddressPollingIntervalMilliseconds);

        while (true)
        {
            if (TryGetEntry(interfaceIndex, expected, out var row))
            {
                if (!requireDadPreferred || row.DadState == NL_DAD_STATE.NldsPreferred)
                {
                    break;
                }
            }

            await Task.Delay(interval, _timeProvider, ct).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Looks up one address on the interface in the unicast address table. It returns true only
    /// when GetUnicastIpAddressEntry finds the address, which also fills the row, DadState
    /// included.
    /// </summary>
    private bool TryGetEntry(uint interfaceIndex, IPAddress address, out MIB_UNICASTIPADDRESS_ROW row)
    {
        switch (address.AddressFamily)
        {
            case AddressFamily.InterNetwork:
            case AddressFamily.InterNetworkV6:
                row = new MIB_UNICASTIPADDRESS_ROW { InterfaceIndex = interfaceIndex };
                var ep = new IPEndPoint(address, 0);
                // The serialized socket address begins with the address family and has the
                // sockaddr_in or sockaddr_in6 layout, so its bytes can be copied straight into the
                // SOCKADDR_INET union.
                var buf = ep.Serialize();
                var span = MemoryMarshal.AsBytes(new Span<SOCKADDR_INET>(ref row.Address));
                // Copying at most the union's size keeps the write inside row.Address: an IPv4
                // address fills 16 bytes and an IPv6 address 28.
                var length = Math.Min(buf.Size, span.Length);
                span = span[..length];
                buf.Buffer.Span.CopyTo(span);
                return _pInvoke.GetUnicastIpAddressEntry(ref row) == WIN32_ERROR.NO_ERROR;
            default:
                throw new NotSupportedException($"Address Family not supported AddressFamily: {address.AddressFamily}");
        }
    }
}
