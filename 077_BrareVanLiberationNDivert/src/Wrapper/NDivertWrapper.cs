/*
 * Instance layer over the NDivertControlDll native calls, implementing INDivertWrapper so callers
 * can substitute it. Each method forwards a driver handle and arguments, then turns a non-zero
 * result into an NDivertException through ThrowIfError; only TryGetNDivertDriverHandle returns the
 * raw code. Managed models are converted first: IpAddressConfiguration into NativeBindAddress,
 * path arguments into the Native*Args structs and IPAddress values into SOCKADDR_INET. Features
 * come as enable, disable and query triples, and group transactions bracket changes with a begin
 * call followed by commit or abort.
 */
using BrareVan.Liberation.NDivert.Exceptions;
using BrareVan.Liberation.NDivert.Models;
using BrareVan.Liberation.OS.Native.Utils;
using BrareVan.Liberation.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using Vanara.PInvoke;
using static Vanara.PInvoke.Ws2_32;

namespace BrareVan.Liberation.NDivert.Wrapper
{
    [ExcludeFromCodeCoverage]
    internal class NDivertWrapper : INDivertWrapper
    {
        /// <summary>
        /// Unlike the other methods this never throws for a failed result, so the caller must check
        /// the returned code itself, for example with IsSuccess.
        /// </summary>
        public int TryGetNDivertDriverHandle(out IntPtr driverHandle)
            => NDivertControlDll.NDivertAcquireDriver(out driverHandle);

        /// <summary>
        /// The handle is passed by ref so the native side can update the caller's variable; a
        /// non-zero result throws.
        /// </summary>
        public void ReleaseDriverHandle(ref IntPtr driverHandle)
            => NDivertControlDll.NDivertReleaseDriver(ref driverHandle).ThrowIfError();

        public void DriverStart(SafeHandle driverHandle)
            => NDivertControlDll.NDivertDriverStart(driverHandle).ThrowIfError();

        public void DriverStop(SafeHandle driverHandle)
            => NDivertControlDll.NDivertDriverStop(driverHandle).ThrowIfError();

        /// <summary>
        /// Fills the caller's struct in place. Its string pointers are read through the struct's
        /// getters, and ReleaseVersionInfo takes the same struct back.
        /// </summary>
        public void AcquireVersionInfo(SafeHandle driverHandle, ref NativeVersionInfo versionInfo)
        {
            var result = NDivertControlDll.NDivertAcquireVersionInfo(driverHandle, ref versionInfo);
            result.ThrowIfError();
        }

        public void ReleaseVersionInfo(SafeHandle driverHandle, ref NativeVersionInfo versionInfo)
        {
            var result = NDivertControlDll.NDivertReleaseVersionInfo(driverHandle, ref versionInfo);
            result.ThrowIfError();
        }

        public void LocalNetworkBlockEnable(SafeHandle driverHandle)
            => NDivertControlDll.NDivertLocalNetworkBlockEnable(driverHandle).ThrowIfError();

        public void LocalNetworkBlockDisable(SafeHandle driverHandle)
            => NDivertControlDll.NDivertLocalNetworkBlockDisable(driverHandle).ThrowIfError();

        /// <summary>
        /// The out flag is returned only after the result is checked, so a failed query throws
        /// instead of reporting false.
        /// </summary>
        public bool IsLocalNetworkBlockEnabled(SafeHandle driverHandle)
        {
            var result = NDivertControlDll.NDivertIsLocalNetworkBlockEnabled(driverHandle, out var isEnabled);
            result.ThrowIfError();
            return isEnabled;
        }

        /// <summary>
        /// Begin, commit and abort are separate native calls and the wrapper keeps no state, so the
        /// caller is responsible for ordering them.
        /// </summary>
        public void GroupBeginTransaction(SafeHandle driverHandle)
            => NDivertControlDll.NDivertGroupBeginTransaction(driverHandle).ThrowIfError();

        public void GroupCommitTransaction(SafeHandle driverHandle)
            => NDivertControlDll.NDivertGroupCommitTransaction(driverHandle).ThrowIfError();

        public void GroupAbortTransaction(SafeHandle driverHandle)
            => NDivertControlDll.NDivertGroupAbortTransaction(driverHandle).ThrowIfError();

        public void GroupReset(SafeHandle driverHandle)
            => NDivertControlDll.NDivertGroupReset(driverHandle).ThrowIfError();

        /// <summary>
        /// Each array is sent with its length as nuint. All three arrays must be non-null, because
        /// reading Length on null throws NullReferenceException before the driver is called; pass
        /// empty arrays when there are no entries.
        /// </summary>
        public void KillSwitchEnable(SafeHandle driverHandle, long[] permittedInterfaces, string[] appsToWhitelist, uint[] ipsToWhitelist, bool allowIncomingConnections)
            => NDivertControlDll.NDivertKillswitchEnable(driverHandle, permittedInterfaces, (nuint)permittedInterfaces.Length, appsToWhitelist, (nuint)appsToWhitelist.Length, ipsToWhitelist, (nuint)ipsToWhitelist.Length, allowIncomingConnections).ThrowIfError();

        public void KillSwitchDisable(SafeHandle driverHandle)
            => NDivertControlDll.NDivertKillswitchDisable(driverHandle).ThrowIfError();

        public bool IsKillSwitchEnabled(SafeHandle driverHandle)
        {
            var result = NDivertControlDll.NDivertIsKillswitchEnabled(driverHandle, out var isEnabled);
            result.ThrowIfError();
            return isEnabled;
        }

        /// <summary>
        /// Same argument shape and non-null rule as KillSwitchEnable, sent to the leak-block call.
        /// </summary>
        public void LeakBlockEnable(SafeHandle driverHandle, long[] permittedInterfaces, string[] appsToWhitelist, uint[] ipsToWhitelist, bool allowIncomingConnections)
            => NDivertControlDll.NDivertLeakBlockEnable(driverHandle, permittedInterfaces, (nuint)permittedInterfaces.Length, appsToWhitelist, (nuint)appsToWhitelist.Length, ipsToWhitelist, (nuint)ipsToWhitelist.Length, allowIncomingConnections).ThrowIfError();

        public void LeakBlockDisable(SafeHandle driverHandle)
            => NDivertControlDll.NDivertLeakBlockDisable(driverHandle).ThrowIfError();

        public bool IsLeakBlockEnabled(SafeHandle driverHandle)
        {
            var result = NDivertControlDll.NDivertIsLeakBlockEnabled(driverHandle, out var isEnabled);
            result.ThrowIfError();
            return isEnabled;
        }

        /// <summary>
        /// Same argument shape again, for the temporary leak-block variant.
        /// </summary>
        public void TemporaryLeakBlockEnable(SafeHandle driverHandle, long[] permittedInterfaces, string[] appsToWhitelist, uint[] ipsToWhitelist, bool allowIncomingConnections)
            => NDivertControlDll.NDivertTemporaryLeakBlockEnable(driverHandle, permittedInterfaces, (nuint)permittedInterfaces.Length, appsToWhitelist, (nuint)appsToWhitelist.Length, ipsToWhitelist, (nuint)ipsToWhitelist.Length, allowIncomingConnections).ThrowIfError();

        public void TemporaryLeakBlockDisable(SafeHandle driverHandle)
            => NDivertControlDll.NDivertTemporaryLeakBlockDisable(driverHandle).ThrowIfError();

        public bool IsTemporaryLeakBlockEnabled(SafeHandle driverHandle)
        {
            var result = NDivertControlDll.NDivertIsTemporaryLeakBlockEnabled(driverHandle, out var isEnabled);
            result.ThrowIfError();
            return isEnabled;
        }

        /// <summary>
        /// Overload for path-plus-arguments entries. Both lists are copied into
        /// NativePathCommandArgs arrays and both addresses into NativeBindAddress locals passed by
        /// ref. The counts come from the converted arrays.
        /// </summary>
        public void SplitEnable(SafeHandle driverHandle, IpAddressConfiguration splitAddress, IpAddressConfiguration defaultAddress, bool splitForApps, NDivertPathCommandArgs[] splitApps, NDivertPathCommandArgs[] appsToWhitelist)
        {
            var splitAppsNative = splitApps.SelectToArray(arg => new NativePathCommandArgs(arg));
            var whitelistNative = appsToWhitelist.SelectToArray(arg => new NativePathCommandArgs(arg));

            // Create reads Ipv4 directly, so both configurations must carry a non-null Ipv4; a
            // missing IPv6 becomes IPv6None.
            var splitAddressNative = NativeBindAddress.Create(splitAddress);
            var defaultAddressNative = NativeBindAddress.Create(defaultAddress);

            var result = NDivertControlDll.NDivertSplitEnable(driverHandle, ref splitAddressNative, ref defaultAddressNative, splitForApps, splitAppsNative, (nuint)splitAppsNative.Length, whitelistNative, (nuint)whitelistNative.Length);
            result.ThrowIfError();
        }

        /// <summary>
        /// Same flow as the overload above, but the entries also carry an account name and are
        /// marshalled as NativePathAccountArgs, which selects the matching NDivertSplitEnable
        /// declaration.
        /// </summary>
        public void SplitEnable(SafeHandle driverHandle, IpAddressConfiguration splitAddress, IpAddressConfiguration defaultAddress, bool splitForApps, NDivertPathAccountArgs[] splitApps, NDivertPathAccountArgs[] appsToWhitelist)
        {
            var splitAppsNative = splitApps.SelectToArray(arg => new NativePathAccountArgs(arg));
            var whitelistNative = appsToWhitelist.SelectToArray(arg => new NativePathAccountArgs(arg));

            var splitAddressNative = NativeBindAddress.Create(splitAddress);
            var defaultAddressNative = NativeBindAddress.Create(defaultAddress);

            var result = NDivertControlDll.NDivertSplitEnable(driverHandle, ref splitAddressNative, ref defaultAddressNative, splitForApps, splitAppsNative, (nuint)splitAppsNative.Length, whitelistNative, (nuint)whitelistNative.Length);
            result.ThrowIfError();
        }

        public void SplitDisable(SafeHandle driverHandle)
            => NDivertControlDll.NDivertSplitDisable(driverHandle).ThrowIfError();

        public bool IsSplitEnabled(SafeHandle driverHandle)
        {
            var result = NDivertControlDll.NDivertIsSplitEnabled(driverHandle, out var isEnabled);
            result.ThrowIfError();
            return isEnabled;
        }

        /// <summary>
        /// Rebinding takes one adapter address, the permitted apps, and the remote addresses
        /// converted to SOCKADDR_INET. The remote count passed is the length of the input array
        /// rather than the converted one.
        /// </summary>
        public void VpnAdapterRebindEnable(SafeHandle driverHandle, IpAddressConfiguration vpnAdapterAddress, NDivertPathCommandArgs[] permittedApps, IPAddress[] whitelistedRemoteAddresses)
        {
            var appsNative = permittedApps.SelectToArray(arg => new NativePathCommandArgs(arg));
            var vpnAdapterAddressNative = NativeBindAddress.Create(vpnAdapterAddress);
            var remoteAddressesNative = ConvertIpToSocketAddress(whitelistedRemoteAddresses);

            var result = NDivertControlDll.NDivertVpnAdapterRebindEnable(driverHandle, ref vpnAdapterAddressNative, appsNative, (nuint)appsNative.Length, remoteAddressesNative, (nuint)whitelistedRemoteAddresses.Length);
            result.ThrowIfError();
        }

        /// <summary>
        /// Account-name variant of the method above, marshalling NativePathAccountArgs instead.
        /// </summary>
        public void VpnAdapterRebindEnable(SafeHandle driverHandle, IpAddressConfiguration vpnAdapterAddress, NDivertPathAccountArgs[] permittedApps, IPAddress[] whitelistedRemoteAddresses)
        {
            var appsNative = permittedApps.SelectToArray(arg => new NativePathAccountArgs(arg));
            var vpnAdapterAddressNative = NativeBindAddress.Create(vpnAdapterAddress);
            var remoteAddressesNative = ConvertIpToSocketAddress(whitelistedRemoteAddresses);

            var result = NDivertControlDll.NDivertVpnAdapterRebindEnable(driverHandle, ref vpnAdapterAddressNative, appsNative, (nuint)appsNative.Length, remoteAddressesNative, (nuint)whitelistedRemoteAddresses.Length);
            result.ThrowIfError();
        }

        public void VpnAdapterRebindDisable(SafeHandle driverHandle)
            => NDivertControlDll.NDivertVpnAdapterRebindDisable(driverHandle).ThrowIfError();

        public bool IsVpnAdapterRebindEnabled(SafeHandle driverHandle)
        {
            var result = NDivertControlDll.NDivertIsVpnAdapterRebindEnabled(driverHandle, out var isEnabled);
            result.ThrowIfError();
            return isEnabled;
        }

        /// <summary>
        /// Null, empty or whitespace entries are skipped. Each remaining name may yield several
        /// LUIDs or none, and the results are concatenated in input order. For ["Ethernet", " ",
        /// "Wi-Fi"] the blank entry is dropped and two driver lookups run.
        /// </summary>
        public long[] GetLocallyUniqueIds(string[] interfaceDescriptionsAndFriendlyNames)
            => interfaceDescriptionsAndFriendlyNames
                .Where(interfaceInfo => !string.IsNullOrWhiteSpace(interfaceInfo))
                .SelectMany(GetLocallyUniqueIds)
                .ToArray();

        /// <summary>
        /// Tunnels are given by address here. Each IpAddressConfiguration becomes a
        /// NativeBindAddress and each DNS server a SOCKADDR_INET entry, and both arrays are sent
        /// with their counts.
        /// </summary>
        public void DnsLeakProtectionEnable(SafeHandle driverHandle, IpAddressConfiguration[] tunnelAddresses, IPAddress[] permittedDnsServers)
        {
            var tunnelAddressesNative = tunnelAddresses.SelectToArray(NativeBindAddress.Create);
            var permittedDnsServersNative = ConvertIpToSocketAddress(permittedDnsServers);

            var result = NDivertControlDll.NDivertDnsLeakProtectionEnable(driverHandle, tunnelAddressesNative, (nuint)tunnelAddressesNative.Length, permittedDnsServersNative, (nuint)permittedDnsServersNative.Length);
            result.ThrowIfError();
        }

        /// <summary>
        /// Tunnels are given directly as interface LUIDs, such as those from GetLocallyUniqueIds,
        /// so no address conversion is needed.
        /// </summary>
        public void DnsLeakProtectionEnable(SafeHandle driverHandle, long[] tunnelLuids, IPAddress[] permittedDnsServers)
        {
            var permittedDnsServersNative = ConvertIpToSocketAddress(permittedDnsServers);
            var result = NDivertControlDll.NDivertDnsLeakProtectionEnable(driverHandle, tunnelLuids, (nuint)tunnelLuids.Length, permittedDnsServersNative, (nuint)permittedDnsServersNative.Length);
            result.ThrowIfError();
        }

        /// <summary>
        /// Adds a third list, permittedNonDnsServers, which is converted and counted the same way
        /// as the DNS servers.
        /// </summary>
        public void DnsLeakProtectionEnable(SafeHandle driverHandle, long[] tunnelLuids, IPAddress[] permittedDnsServers, IPAddress[] permittedNonDnsServers)
        {
            var permittedDnsServersNative = ConvertIpToSocketAddress(permittedDnsServers);
            var permittedNonDnsServersNative = ConvertIpToSocketAddress(permittedNonDnsServers);
            var result = NDivertControlDll.NDivertDnsLeakProtectionEnable(driverHandle, tunnelLuids, (nuint)tunnelLuids.Length, permittedDnsServersNative, (nuint)permittedDnsServersNative.Length, permittedNonDnsServersNative, (nuint)permittedNonDnsServersNative.Length);
            result.ThrowIfError();
        }

        public void DnsLeakProtectionDisable(SafeHandle driverHandle)
            => NDivertControlDll.NDivertDnsLeakProtectionDisable(driverHandle).ThrowIfError();

        public bool IsDnsLeakProtectionEnabled(SafeHandle driverHandle)
        {
            var result = NDivertControlDll.NDivertIsDnsLeakProtectionEnabled(driverHandle, out var isEnabled);
            result.ThrowIfError();
            return isEnabled;
        }

        /// <summary>
        /// The driver returns a pointer and an element count. NativeLongArray wraps them, and the
        /// using declaration disposes it after Copy has produced the managed values being returned.
        /// </summary>
        private static IEnumerable<long> GetLocallyUniqueIds(string interfaceDescriptionAndFriendlyName)
        {
            try
            {
                var interfaceResult = NDivertControlDll.NDivertGetInterfaceLuidFromName(interfaceDescriptionAndFriendlyName, out IntPtr pointer, out int resultLength);
                interfaceResult.ThrowIfError();

                using var luids = new NativeLongArray(pointer, resultLength);
                return luids.Copy();
            }
            catch (NDivertException ex) when (ex.IsSystemShutdownInProgressException())
            {
                // A shutdown in progress yields an empty sequence for this name, so the public
                // lookup goes on with the remaining names.
                return [];
            }
            catch (Exception ex) when (ex is not NDivertException)
            {
                // Any non-NDivert exception, such as one from the native call or marshalling, is
                // wrapped with the interface name. NDivertExceptions that are not shutdown cases
                // pass through unchanged because of the when filters.
                throw new NDivertException($"Unhandled driver exception for interface: {interfaceDescriptionAndFriendlyName}", ex);
            }
        }

        private static SOCKADDR_INET[] ConvertIpToSocketAddress(IPAddress[] ipAddresses)
            => ipAddresses.SelectToArray(ConvertIpToSocketAddress);

        /// <summary>
        /// Vanara's explicit conversion builds the socket address from an IPEndPoint. The port is
        /// fixed at 0, so only the address and its family reach the driver.
        /// </summary>
        private static SOCKADDR_INET ConvertIpToSocketAddress(IPAddress ipAddress)
            => (SOCKADDR_INET)new IPEndPoint(ipAddress, 0);
    }
}
