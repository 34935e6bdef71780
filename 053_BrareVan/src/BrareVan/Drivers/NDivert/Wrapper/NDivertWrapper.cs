/*
 * Gives INDivertWrapper callers the driver control calls. Each public method forwards a handle and
 * its arguments to the matching NDivertControlDll method and passes the returned status to
 * ThrowIfError. Managed inputs are first converted to native layouts: app records to NativePath
 * structs, IpAddressConfiguration to NativeBindAddress, IPAddress to SOCKADDR_INET, and ranges to
 * native range structs. Each converted array is sent with its element count as UIntPtr.
 * TryGetNDivertDriverHandle and ReleaseDriverHandle work on a raw IntPtr, while the feature calls
 * take a SafeHandle. Version and interface-LUID queries read native results into managed values
 * and then release the native memory.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Windows.Win32.Networking.WinSock;
using BrareVan.Drivers.NDivert.Exceptions;
using BrareVan.Drivers.NDivert.Models;

namespace BrareVan.Drivers.NDivert.Wrapper;

[ExcludeFromCodeCoverage]
public class NDivertWrapper : INDivertWrapper
{
    /// <summary>
    /// Returns the raw status instead of calling ThrowIfError, so the caller decides how to react
    /// to a failed acquire.
    /// </summary>
    public int TryGetNDivertDriverHandle(out IntPtr driverHandle) =>
        NDivertControlDll.NDivertAcquireDriver(out driverHandle);

    /// <summary>
    /// The handle is passed by ref so the callee can update the caller's variable. This is the only
    /// call here that hands its own method name to ThrowIfError.
    /// </summary>
    public void ReleaseDriverHandle(ref IntPtr driverHandle) =>
        NDivertControlDll.NDivertReleaseDriver(ref driverHandle).ThrowIfError(nameof(ReleaseDriverHandle));

    /// <summary>
    /// Start and stop keep no state in this class; each is a single call whose failing status
    /// throws.
    /// </summary>
    public void DriverStart(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertDriverStart(driverHandle).ThrowIfError();

    public void DriverStop(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertDriverStop(driverHandle).ThrowIfError();

    /// <summary>
    /// Tries the first-generation query and uses the second-generation one only when the first
    /// returns null. The second query is reached only after the first has succeeded, because a
    /// failing first query throws.
    /// </summary>
    public VersionInfo GetVersionInfo(SafeHandle driverHandle)
    => GetLegacyVersionInfoIfApplicable(driverHandle) ?? GetModernVersionInfo(driverHandle);

    private VersionInfo? GetLegacyVersionInfoIfApplicable(SafeHandle driverHandle)
    {
        var nativeVersionInfo = new NativeVersionInfo();
        // Runs against every driver, whatever its ABI. A failing status throws here, before the
        // modern query is tried.
        NDivertControlDll.NDivertAcquireVersionInfo(driverHandle, ref nativeVersionInfo).ThrowIfError();
        try
        {
            // Only ABI 0.x below 0.20 is answered by this struct. For example, 0.19 returns a
            // VersionInfo here, while 0.20 or 1.0 returns null and falls through to
            // GetModernVersionInfo.
            return nativeVersionInfo.AbiMajor == 0 && nativeVersionInfo.AbiMinor < 20
                ? nativeVersionInfo.ToVersionInfo()
                : null;
        }
        finally
        {
            // The release sits in finally, so it runs after ToVersionInfo has read the struct and
            // also when ToVersionInfo throws. Its own status is not checked.
            NDivertControlDll.NDivertReleaseVersionInfo(driverHandle, ref nativeVersionInfo);
        }
    }

    private VersionInfo GetModernVersionInfo(SafeHandle driverHandle)
    {
        var nativeVersionInfo = new NativeVersionInfo2();
        // Same acquire, convert and release pattern as the legacy query, using the
        // second-generation struct and its matching release call.
        NDivertControlDll.NDivertAcquireVersionInfo2(driverHandle, ref nativeVersionInfo).ThrowIfError();
        try
        {
            return nativeVersionInfo.ToVersionInfo();
        }
        finally
        {
            // Runs in finally, paired with NDivertAcquireVersionInfo2, whether or not
            // ToVersionInfo throws.
            NDivertControlDll.NDivertReleaseVersionInfo2(driverHandle, ref nativeVersionInfo);
        }
    }

    /// <summary>
    /// Enable and disable take only the handle and carry no extra configuration.
    /// </summary>
    public void LocalNetworkBlockEnable(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertLocalNetworkBlockEnable(driverHandle).ThrowIfError();

    public void LocalNetworkBlockDisable(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertLocalNetworkBlockDisable(driverHandle).ThrowIfError();

    /// <summary>
    /// All Is…Enabled queries share this pattern: the flag arrives through an out parameter and is
    /// returned only if the status check did not throw.
    /// </summary>
    public bool IsLocalNetworkBlockEnabled(SafeHandle driverHandle)
    {
        NDivertControlDll.NDivertIsLocalNetworkBlockEnabled(driverHandle, out var result).ThrowIfError();
        return result;
    }

    /// <summary>
    /// This class keeps no transaction state, so pairing a begin with a commit or an abort is up to
    /// the caller. GroupReset is a separate single call.
    /// </summary>
    public void GroupBeginTransaction(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertGroupBeginTransaction(driverHandle).ThrowIfError();

    public void GroupCommitTransaction(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertGroupCommitTransaction(driverHandle).ThrowIfError();

    public void GroupAbortTransaction(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertGroupAbortTransaction(driverHandle).ThrowIfError();

    public void GroupReset(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertGroupReset(driverHandle).ThrowIfError();

    /// <summary>
    /// Each array is sent with its own length cast to UIntPtr, so an empty array sends a count of
    /// zero. A null array throws NullReferenceException while its Length is read, before the native
    /// call.
    /// </summary>
    public void KillSwitchEnable(SafeHandle driverHandle,
                                 long[] permittedInterfaces,
                                 string[] appsToWhitelist,
                                 uint[] ipsToWhitelist,
                                 bool allowIncomingConnections) =>
        NDivertControlDll.NDivertKillswitchEnable(
            driverHandle,
            permittedInterfaces,
            (UIntPtr)permittedInterfaces.Length,
            appsToWhitelist,
            (UIntPtr)appsToWhitelist.Length,
            ipsToWhitelist,
            (UIntPtr)ipsToWhitelist.Length,
            allowIncomingConnections)
            .ThrowIfError();

    /// <summary>
    /// Takes only the handle; the whitelists given to enable are not passed again.
    /// </summary>
    public void KillSwitchDisable(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertKillswitchDisable(driverHandle).ThrowIfError();

    public bool IsKillSwitchEnabled(SafeHandle driverHandle)
    {
        NDivertControlDll.NDivertIsKillswitchEnabled(driverHandle, out var result).ThrowIfError();
        return result;
    }

    /// <summary>
    /// Same argument layout and count handling as KillSwitchEnable, sent to the leak-block entry
    /// point.
    /// </summary>
    public void LeakBlockEnable(SafeHandle driverHandle,
                                long[] permittedInterfaces,
                                string[] appsToWhitelist,
                                uint[] ipsToWhitelist,
                                bool allowIncomingConnections) =>
        NDivertControlDll.NDivertLeakBlockEnable(
            driverHandle,
            permittedInterfaces,
            (UIntPtr)permittedInterfaces.Length,
            appsToWhitelist,
            (UIntPtr)appsToWhitelist.Length,
            ipsToWhitelist,
            (UIntPtr)ipsToWhitelist.Length,
            allowIncomingConnections)
            .ThrowIfError();

    public void LeakBlockDisable(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertLeakBlockDisable(driverHandle).ThrowIfError();

    public bool IsLeakBlockEnabled(SafeHandle driverHandle)
    {
        NDivertControlDll.NDivertIsLeakBlockEnabled(driverHandle, out var result).ThrowIfError();
        return result;
    }

    /// <summary>
    /// Same five-argument layout as KillSwitchEnable and LeakBlockEnable, sent to the temporary
    /// leak-block entry point.
    /// </summary>
    public void TemporaryLeakBlockEnable(SafeHandle driverHandle,
                                         long[] permittedInterfaces,
                                         string[] appsToWhitelist,
                                         uint[] ipsToWhitelist,
                                         bool allowIncomingConnections) =>
        NDivertControlDll.NDivertTemporaryLeakBlockEnable(
            driverHandle,
            permittedInterfaces,
            (UIntPtr)permittedInterfaces.Length,
            appsToWhitelist,
            (UIntPtr)appsToWhitelist.Length,
            ipsToWhitelist,
            (UIntPtr)ipsToWhitelist.Length,
            allowIncomingConnections)
            .ThrowIfError();

    public void TemporaryLeakBlockDisable(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertTemporaryLeakBlockDisable(driverHandle).ThrowIfError();

    public bool IsTemporaryLeakBlockEnabled(SafeHandle driverHandle)
    {
        NDivertControlDll.NDivertIsTemporaryLeakBlockEnabled(driverHandle, out var result).ThrowIfError();
        return result;
    }

    /// <summary>
    /// The three SplitEnable overloads differ only in the app record type. Each maps its records to
    /// the matching native struct, so the NDivertSplitEnable overload for that layout is chosen.
    /// </summary>
    public void SplitEnable(SafeHandle driverHandle,
                            IpAddressConfiguration splitAddress,
                            IpAddressConfiguration defaultAddress,
                            bool splitForApps,
                            NDivertPathCommandArgs[] splitApps,
                            NDivertPathCommandArgs[] appsToWhitelist)
    {
        // Both lists are converted before the call. Each count sent below is read from the
        // converted array, so count and contents come from the same array.
        var splitAppsArray = splitApps.NDSelectToArray(arg => new NativePathCommandArgs(arg));
        var appsToWhitelistArray = appsToWhitelist.NDSelectToArray(arg => new NativePathCommandArgs(arg));

        // Both address pairs are converted into locals because they are passed by ref to the
        // native call.
        var nativeSplitAddress = NativeBindAddress.Create(splitAddress);
        var nativeDefaultAddress = NativeBindAddress.Create(defaultAddress);
        NDivertControlDll.NDivertSplitEnable(
            driverHandle,
            ref nativeSplitAddress,
            ref nativeDefaultAddress,
            splitForApps,
            splitAppsArray,
            (UIntPtr)splitAppsArray.Length,
            appsToWhitelistArray,
            (UIntPtr)appsToWhitelistArray.Length)
            .ThrowIfError();
    }

    /// <summary>
    /// Account-based variant: each record also carries the account name into NativePathAccountArgs.
    /// </summary>
    public void SplitEnable(SafeHandle driverHandle,
                            IpAddressConfiguration splitAddress,
                            IpAddressConfiguration defaultAddress,
                            bool splitForApps,
                            NDivertPathAccountArgs[] splitApps,
                            NDivertPathAccountArgs[] appsToWhitelist)
    {
        var splitAppsArray = splitApps.NDSelectToArray(arg => new NativePathAccountArgs(arg));
        var appsToWhitelistArray = appsToWhitelist.NDSelectToArray(arg => new NativePathAccountArgs(arg));

        var nativeSplitAddress = NativeBindAddress.Create(splitAddress);
        var nativeDefaultAddress = NativeBindAddress.Create(defaultAddress);
        NDivertControlDll.NDivertSplitEnable(
            driverHandle,
            ref nativeSplitAddress,
            ref nativeDefaultAddress,
            splitForApps,
            splitAppsArray,
            (UIntPtr)splitAppsArray.Length,
            appsToWhitelistArray,
            (UIntPtr)appsToWhitelistArray.Length)
            .ThrowIfError();
    }

    /// <summary>
    /// Adds the child-inheritance flag per record through NativePathAccountArgsAndChild. Otherwise
    /// it follows the same steps as the other SplitEnable overloads.
    /// </summary>
    public void SplitEnable(SafeHandle driverHandle,
                            IpAddressConfiguration splitAddress,
                            IpAddressConfiguration defaultAddress,
                            bool splitForApps,
                            NDivertPathAccountArgsAndChild[] splitApps,
                            NDivertPathAccountArgsAndChild[] appsToWhitelist)
    {
        var splitAppsArray = splitApps.NDSelectToArray(arg => new NativePathAccountArgsAndChild(arg));
        var appsToWhitelistArray = appsToWhitelist.NDSelectToArray(arg => new NativePathAccountArgsAndChild(arg));

        var nativeSplitAddress = NativeBindAddress.Create(splitAddress);
        var nativeDefaultAddress = NativeBindAddress.Create(defaultAddress);
        NDivertControlDll.NDivertSplitEnable(
            driverHandle,
            ref nativeSplitAddress,
            ref nativeDefaultAddress,
            splitForApps,
            splitAppsArray,
            (UIntPtr)splitAppsArray.Length,
            appsToWhitelistArray,
            (UIntPtr)appsToWhitelistArray.Length)
            .ThrowIfError();
    }

    /// <summary>
    /// Takes only the handle; the addresses and app lists given to enable are not passed again.
    /// </summary>
    public void SplitDisable(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertSplitDisable(driverHandle).ThrowIfError();

    public bool IsSplitEnabled(SafeHandle driverHandle)
    {
        NDivertControlDll.NDivertIsSplitEnabled(driverHandle, out var result).ThrowIfError();
        return result;
    }

    /// <summary>
    /// Permitted apps are sent as native path structs, and whitelisted remote addresses as
    /// SOCKADDR_INET values. The app count is read from the converted array, while the address
    /// count is read from the input array.
    /// </summary>
    public void VpnAdapterRebindEnable(SafeHandle driverHandle,
                                       IpAddressConfiguration vpnAdapterAddress,
                                       NDivertPathCommandArgs[] permittedApps,
                                       IPAddress[] whitelistedRemoteAddresses)
    {
        var permittedAppsArray = permittedApps.NDSelectToArray(arg => new NativePathCommandArgs(arg));
        var nativeVpnAdapterAddress = NativeBindAddress.Create(vpnAdapterAddress);

        // An address family other than IPv4 or IPv6 throws NotSupportedException here, before the
        // driver is called.
        var whitelistedRemoteAddressesArray = ConvertIpToSocketAddress(whitelistedRemoteAddresses);
        NDivertControlDll.NDivertVpnAdapterRebindEnable(driverHandle,
                                                        ref nativeVpnAdapterAddress,
                                                        permittedAppsArray,
                                                        (UIntPtr)permittedAppsArray.Length,
                                                        whitelistedRemoteAddressesArray,
                                                        (UIntPtr)whitelistedRemoteAddresses.Length)
                         .ThrowIfError();
    }

    /// <summary>
    /// Account-based variant: identical steps, with apps converted to NativePathAccountArgs.
    /// </summary>
    public void VpnAdapterRebindEnable(SafeHandle driverHandle,
                                       IpAddressConfiguration vpnAdapterAddress,
                                       NDivertPathAccountArgs[] permittedApps,
                                       IPAddress[] whitelistedRemoteAddresses)
    {
        var permittedAppsArray = permittedApps.NDSelectToArray(arg => new NativePathAccountArgs(arg));
        var nativeVpnAdapterAddress = NativeBindAddress.Create(vpnAdapterAddress);

        var whitelistedRemoteAddressesArray = ConvertIpToSocketAddress(whitelistedRemoteAddresses);
        NDivertControlDll.NDivertVpnAdapterRebindEnable(driverHandle,
                                                        ref nativeVpnAdapterAddress,
                                                        permittedAppsArray,
                                                        (UIntPtr)permittedAppsArray.Length,
                                                        whitelistedRemoteAddressesArray,
                                                        (UIntPtr)whitelistedRemoteAddresses.Length)
                         .ThrowIfError();
    }

    /// <summary>
    /// Adds whitelisted address ranges, which this overload converts with ConvertToIpv4AddressRange
    /// and sends with their own count.
    /// </summary>
    public void VpnAdapterRebindEnable(SafeHandle driverHandle,
                                       IpAddressConfiguration vpnAdapterAddress,
                                       NDivertPathAccountArgs[] permittedApps,
                                       IPAddress[] whitelistedRemoteAddresses,
                                       IpAddressRange[] whitelistedRange)
    {
        var permittedAppsArray = permittedApps.NDSelectToArray(arg => new NativePathAccountArgs(arg));
        var nativeVpnAdapterAddress = NativeBindAddress.Create(vpnAdapterAddress);

        var whitelistedRemoteAddressesArray = ConvertIpToSocketAddress(whitelistedRemoteAddresses);
        // Every range goes through the IPv4 range constructor, so the ranges reach the driver in
        // the IPv4 range layout.
        var whitelistedRangeArray = ConvertToIpv4AddressRange(whitelistedRange);
        NDivertControlDll.NDivertVpnAdapterRebindEnable(driverHandle,
                                                        ref nativeVpnAdapterAddress,
                                                        permittedAppsArray,
                                                        (UIntPtr)permittedAppsArray.Length,
                                                        whitelistedRemoteAddressesArray,
                                                        (UIntPtr)whitelistedRemoteAddresses.Length,
                                                        whitelistedRangeArray,
                                                        (UIntPtr)whitelistedRangeArray.Length)
                         .ThrowIfError();
    }

    /// <summary>
    /// Takes only the handle; the adapter address and whitelists given to enable are not passed
    /// again.
    /// </summary>
    public void VpnAdapterRebindDisable(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertVpnAdapterRebindDisable(driverHandle).ThrowIfError();

    public bool IsVpnAdapterRebindEnabled(SafeHandle driverHandle)
    {
        NDivertControlDll.NDivertIsVpnAdapterRebindEnabled(driverHandle, out var result).ThrowIfError();
        return result;
    }

    /// <summary>
    /// Blank or whitespace-only names are skipped. Each remaining name can return several LUIDs,
    /// all flattened into one array in input order. For example, [" ", "Ethernet"] queries only
    /// "Ethernet", and if two LUIDs come back the result has two entries.
    /// </summary>
    public long[] GetLocallyUniqueIds(string[] interfaceDescriptionsAndFriendlyNames) =>
        interfaceDescriptionsAndFriendlyNames
            .Where(interfaceInfo => !string.IsNullOrWhiteSpace(interfaceInfo))
            .SelectMany(GetLocallyUniqueIds)
            .ToArray();

    /// <summary>
    /// The library returns a pointer and element count for the LUIDs found for this name.
    /// NativeLongArray copies them into a managed array and frees the native buffer.
    /// </summary>
    private static IEnumerable<long> GetLocallyUniqueIds(string interfaceDescriptionAndFriendlyName)
    {
        try
        {
            NDivertControlDll.NDivertGetInterfaceLuidFromName(interfaceDescriptionAndFriendlyName,
                                                              out var pLuid,
                                                              out int length)
                             .ThrowIfError();
            // The using declaration disposes the store after Copy has produced the managed array,
            // releasing the buffer with FreeHGlobal. Copy returns an empty array for a null
            // pointer or a zero length.
            using var luidsStore = new NativeLongArray(pLuid, length);
            return luidsStore.Copy();
        }
        catch (NDivertException ex) when (ex.IsSystemShutdownInProgressException())
        {
            // If the failure is reported as a system shutdown, this name yields no LUIDs, so the
            // outer SelectMany carries on with the other names.
            return Array.Empty<long>();
        }
        catch (Exception e) when (e is not NDivertException)
        {
            // Any exception that is not an NDivertException is wrapped with the interface name for
            // context. NDivertExceptions other than shutdown pass through unchanged and stop the
            // whole lookup.
            throw new NDivertException("Unhandled driver exception for interface: " +
                                       interfaceDescriptionAndFriendlyName,
                                       e);
        }
    }

    /// <summary>
    /// Identifies tunnel interfaces by their bind addresses, each converted with
    /// NativeBindAddress.Create. The other two overloads identify them by LUID instead.
    /// </summary>
    public void DnsLeakProtectionEnable(SafeHandle driverHandle,
                                        IpAddressConfiguration[] tunnelAddresses,
                                        IPAddress[] permittedDnsServers)
    {
        // Both counts below are read from the converted arrays.
        var interfaces = tunnelAddresses.NDSelectToArray(NativeBindAddress.Create);
        var dnsIpAddresses = ConvertIpToSocketAddress(permittedDnsServers);

        NDivertControlDll.NDivertDnsLeakProtectionEnable(driverHandle,
                                                         interfaces,
                                                         (UIntPtr)interfaces.Length,
                                                         dnsIpAddresses,
                                                         (UIntPtr)dnsIpAddresses.Length)
                         .ThrowIfError();
    }

    /// <summary>
    /// The LUID array goes to the driver as given, with its own length as the count, and only the
    /// DNS servers are converted.
    /// </summary>
    public void DnsLeakProtectionEnable(SafeHandle driverHandle, long[] tunnelLuids, IPAddress[] permittedDnsServers)
    {
        var dnsIpAddresses = ConvertIpToSocketAddress(permittedDnsServers);

        NDivertControlDll.NDivertDnsLeakProtectionEnable(driverHandle,
                                                         tunnelLuids,
                                                         (UIntPtr)tunnelLuids.Length,
                                                         dnsIpAddresses,
                                                         (UIntPtr)dnsIpAddresses.Length)
                         .ThrowIfError();
    }

    /// <summary>
    /// Adds a second list, permittedNonDnsServers, converted to SOCKADDR_INET and counted the same
    /// way as the DNS list.
    /// </summary>
    public void DnsLeakProtectionEnable(SafeHandle driverHandle,
                                        long[] tunnelLuids,
                                        IPAddress[] permittedDnsServers,
                                        IPAddress[] permittedNonDnsServers)
    {
        var permittedDns = ConvertIpToSocketAddress(permittedDnsServers);
        var permittedNonDns = ConvertIpToSocketAddress(permittedNonDnsServers);

        NDivertControlDll.NDivertDnsLeakProtectionEnable(driverHandle,
                                                         tunnelLuids,
                                                         (UIntPtr)tunnelLuids.Length,
                                                         permittedDns,
                                                         (UIntPtr)permittedDns.Length,
                                                         permittedNonDns,
                                                         (UIntPtr)permittedNonDns.Length)
                         .ThrowIfError();
    }

    /// <summary>
    /// Takes only the handle; the tunnel identifiers and server lists given to enable are not
    /// passed again.
    /// </summary>
    public void DnsLeakProtectionDisable(SafeHandle driverHandle) =>
        NDivertControlDll.NDivertDnsLeakProtectionDisable(driverHandle).ThrowIfError();

    public bool IsDnsLeakProtectionEnabled(SafeHandle driverHandle)
    {
        NDivertControlDll.NDivertIsDnsLeakProtectionEnabled(driverHandle, out var result).ThrowIfError();
        return result;
    }

    /// <summary>
    /// Converts each address in turn. An unsupported family in any element throws before the array
    /// reaches a driver call.
    /// </summary>
    internal static SOCKADDR_INET[] ConvertIpToSocketAddress(IPAddress[] ipAddresses) =>
        ipAddresses.NDSelectToArray(ConvertIpToSocketAddress);

    internal static SOCKADDR_INET ConvertIpToSocketAddress(IPAddress ipAddress)
    {
        // Starts from a zeroed struct, so port, flow info and scope id stay 0 and only the family
        // and address are filled in.
        var sockAddress = new SOCKADDR_INET();

        // GetAddressBytes yields the address in network byte order: 4 bytes for IPv4 and 16 for
        // IPv6.
        byte[] address = ipAddress.GetAddressBytes();
        switch (ipAddress.AddressFamily)
        {
            case AddressFamily.InterNetwork:
                sockAddress.si_family = Windows.Win32.Networking.WinSock.ADDRESS_FAMILY.AF_INET;
                sockAddress.Ipv4.sin_addr.S_un.S_addr = BitConverter.ToUInt32(address, 0);
                break;
            case AddressFamily.InterNetworkV6:
                sockAddress.si_family = Windows.Win32.Networking.WinSock.ADDRESS_FAMILY.AF_INET6;
                // Copies all 16 bytes one by one into the struct's fixed byte buffer, in the
                // network order GetAddressBytes returned.
                for (int i = 0; i < 16; i++)
                {
                    sockAddress.Ipv6.sin6_addr.u.Byte[i] = address[i];
                }

                break;
            default:
                // Only InterNetwork and InterNetworkV6 are mapped; any other family stops the
                // conversion with NotSupportedException.
                throw new NotSupportedException("Address Family not supported " +
                                                $"AddressFamily: {ipAddress.AddressFamily}");
        }

        return sockAddress;
    }

    /// <summary>
    /// Converts each element through the single-range overload below.
    /// </summary>
    internal static NativeIpv4RangeAddress[] ConvertToIpv4AddressRange(IpAddressRange[] range) =>
        range.NDSelectToArray(ConvertToIpv4AddressRange);

    /// <summary>
    /// The native struct's constructor receives the whole IpAddressRange and does the conversion
    /// itself.
    /// </summary>
    internal static NativeIpv4RangeAddress ConvertToIpv4AddressRange(IpAddressRange range) => new(range);

    /// <summary>
    /// The IPv6 counterpart, which maps each range through the NativeIpv6RangeAddress constructor
    /// in the same way.
    /// </summary>
    internal static NativeIpv6RangeAddress[] ConvertToIpv6AddressRange(IpAddressRange[] range) =>
        range.NDSelectToArray(ConvertToIpv6AddressRange);

    internal static NativeIpv6RangeAddress ConvertToIpv6AddressRange(IpAddressRange range) => new(range);
}
