/*
 * Declares the managed contract for a network-filtering driver and the raw P/Invoke layer over
 * NDivertControl.dll. INDivertWrapper hands out a raw driver handle and takes a SafeHandle on the
 * driver calls that follow. Those calls cover local network block, grouped transactions, kill
 * switch, leak blocks, split tunnelling, VPN adapter rebind and DNS leak protection, each with
 * enable, disable and query members. NDivertControlDll mirrors these as StdCall exports, most of
 * them returning an int status. In those exports each array argument is followed by its element
 * count.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Runtime.InteropServices;
using BrareVan.Drivers.NDivert.Models;

namespace BrareVan.Drivers.NDivert.Wrapper;

/// <summary>
/// Only the acquire and release members use a raw IntPtr, and GetLocallyUniqueIds takes no handle
/// at all. Every other member takes a SafeHandle, so the raw handle has to be wrapped in one before
/// it is used.
/// </summary>
public interface INDivertWrapper
{
	/// <summary>
	/// Reports through an int result, while the other members return void, bool or data. The handle
	/// itself comes back through the out parameter.
	/// </summary>
	int TryGetNDivertDriverHandle(out IntPtr driverHandle);
	/// <summary>
	/// Takes the handle by ref, matching NDivertReleaseDriver, so the release can write back to the
	/// caller's copy.
	/// </summary>
	void ReleaseDriverHandle(ref IntPtr driverHandle);
	void DriverStart(SafeHandle driverHandle);
	void DriverStop(SafeHandle driverHandle);
	/// <summary>
	/// The native layer has two version layouts, NativeVersionInfo and NativeVersionInfo2, and each
	/// has its own acquire and release export.
	/// </summary>
	VersionInfo GetVersionInfo(SafeHandle driverHandle);
	void LocalNetworkBlockEnable(SafeHandle driverHandle);
	void LocalNetworkBlockDisable(SafeHandle driverHandle);
	bool IsLocalNetworkBlockEnabled(SafeHandle driverHandle);
	/// <summary>
	/// Begin, commit, abort and reset are separate calls with no scope object, so pairing each
	/// begin with a commit or an abort is left to the caller.
	/// </summary>
	void GroupBeginTransaction(SafeHandle driverHandle);
	void GroupCommitTransaction(SafeHandle driverHandle);
	void GroupAbortTransaction(SafeHandle driverHandle);
	void GroupReset(SafeHandle driverHandle);
	/// <summary>
	/// permittedInterfaces are 64-bit ids. That is the same width as a LUID (a uint LowPart plus an
	/// int HighPart) and the type GetLocallyUniqueIds returns. ipsToWhitelist holds 32-bit address
	/// values.
	/// </summary>
	void KillSwitchEnable(SafeHandle driverHandle, long[] permittedInterfaces, string[] appsToWhitelist, uint[] ipsToWhitelist, bool allowIncomingConnections);
	void KillSwitchDisable(SafeHandle driverHandle);
	bool IsKillSwitchEnabled(SafeHandle driverHandle);
	/// <summary>
	/// Same argument shape as KillSwitchEnable, and backed by a native export with an identical
	/// parameter list.
	/// </summary>
	void LeakBlockEnable(SafeHandle driverHandle, long[] permittedInterface, string[] whitelistedApps, uint[] whitelistedIps, bool allowIncomingConnections);
	void LeakBlockDisable(SafeHandle driverHandle);
	bool IsLeakBlockEnabled(SafeHandle driverHandle);
	/// <summary>
	/// Same shape again, but with its own native enable, disable and query exports, separate from
	/// the LeakBlock ones.
	/// </summary>
	void TemporaryLeakBlockEnable(SafeHandle driverHandle, long[] permittedInterface, string[] whitelistedApps, uint[] whitelistedIps, bool allowIncomingConnections);
	void TemporaryLeakBlockDisable(SafeHandle driverHandle);
	bool IsTemporaryLeakBlockEnabled(SafeHandle driverHandle);
	/// <summary>
	/// The three SplitEnable overloads differ only in the element type of the app arrays. The
	/// native layer has matching overloads taking NativePathCommandArgs, NativePathAccountArgs and
	/// NativePathAccountArgsAndChild, bound to NDivert_SplitEnable, 2 and 3.
	/// </summary>
	void SplitEnable(SafeHandle driverHandle, IpAddressConfiguration splitAddress, IpAddressConfiguration defaultAddress, bool splitForApps, NDivertPathCommandArgs[] splitApps, NDivertPathCommandArgs[] appsToWhitelist);
	void SplitEnable(SafeHandle driverHandle, IpAddressConfiguration splitAddress, IpAddressConfiguration defaultAddress, bool splitForApps, NDivertPathAccountArgs[] splitApps, NDivertPathAccountArgs[] appsToWhitelist);
	void SplitEnable(SafeHandle driverHandle, IpAddressConfiguration splitAddress, IpAddressConfiguration defaultAddress, bool splitForApps, NDivertPathAccountArgsAndChild[] splitApps, NDivertPathAccountArgsAndChild[] appsToWhitelist);
	void SplitDisable(SafeHandle driverHandle);
	bool IsSplitEnabled(SafeHandle driverHandle);
	/// <summary>
	/// The native rebind overloads take a NativeBindAddress by ref and SOCKADDR_INET arrays where
	/// these take IpAddressConfiguration and IPAddress.
	/// </summary>
	void VpnAdapterRebindEnable(SafeHandle driverHandle, IpAddressConfiguration vpnAdapterAddress, NDivertPathCommandArgs[] permittedApps, IPAddress[] whitelistedRemoteAddresses);
	void VpnAdapterRebindEnable(SafeHandle driverHandle, IpAddressConfiguration vpnAdapterAddress, NDivertPathAccountArgs[] permittedApps, IPAddress[] whitelistedRemoteAddresses);
	/// <summary>
	/// Only this overload accepts ranges. Its counterpart, NDivert_VpnAdapterRebindEnable3,
	/// receives them as NativeIpv4RangeAddress structs with a count.
	/// </summary>
	void VpnAdapterRebindEnable(SafeHandle driverHandle, IpAddressConfiguration vpnAdapterAddress, NDivertPathAccountArgs[] permittedApps, IPAddress[] whitelistedRemoteAddresses, IpAddressRange[] whitelistedRange);
	void VpnAdapterRebindDisable(SafeHandle driverHandle);
	bool IsVpnAdapterRebindEnabled(SafeHandle driverHandle);
	/// <summary>
	/// Needs no driver handle. The native lookup works one name at a time and returns a pointer
	/// plus a count, so one name can resolve to more than one id.
	/// </summary>
	long[] GetLocallyUniqueIds(string[] interfaceDescriptionsAndFriendlyNames);
	/// <summary>
	/// Overloads select tunnels by address, by interface id, or by interface id plus extra non-DNS
	/// servers, matching NDivert_DNSLeakProtEnable, 2 and 3.
	/// </summary>
	void DnsLeakProtectionEnable(SafeHandle driverHandle, IpAddressConfiguration[] tunnelAddresses, IPAddress[] permittedDnsServers);
	void DnsLeakProtectionEnable(SafeHandle driverHandle, long[] tunnelLuids, IPAddress[] permittedDnsServers);
	void DnsLeakProtectionEnable(SafeHandle driverHandle, long[] tunnelLuids, IPAddress[] permittedDnsServers, IPAddress[] permittedNonDnsServers);
	void DnsLeakProtectionDisable(SafeHandle driverHandle);
	bool IsDnsLeakProtectionEnabled(SafeHandle driverHandle);
}

/// <summary>
/// Coverage tools skip this class because it only declares extern entry points. DllImport binds
/// lazily: the DLL and export are looked up on first call. A missing DLL or export therefore
/// surfaces as DllNotFoundException or EntryPointNotFoundException at that call, not at startup.
/// </summary>
[ExcludeFromCodeCoverage]
internal static class NDivertControlDll
{
	/// <summary>
	/// Every import below shares this name, so changing it retargets all of them at once.
	/// </summary>
	private const string NDivertControlDllName = @"NDivertControl.dll";

	/// <summary>
	/// While each call runs, the marshaler holds a reference on every SafeHandle argument, so the
	/// handle can't be released under a native call that is still using it.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_AcquireDriver", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertAcquireDriver(out IntPtr driverHandle);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_ReleaseDriver", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertReleaseDriver(ref IntPtr driverHandle);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_DriverStart", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertDriverStart(SafeHandle driverHandle);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_DriverStop", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertDriverStop(SafeHandle driverHandle);

	/// <summary>
	/// Passed by ref so the native side fills the caller's struct in place. The filled struct then
	/// goes back by ref to the matching release export.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_AcquireVersionInfo", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertAcquireVersionInfo(SafeHandle driverHandle, ref NativeVersionInfo versionInfo);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_ReleaseVersionInfo", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertReleaseVersionInfo(SafeHandle driverHandle, ref NativeVersionInfo versionInfo);

	/// <summary>
	/// Each release export is typed to its own version struct, so in C# the two acquire/release
	/// pairs can't be crossed.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_AcquireVersionInfo2", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertAcquireVersionInfo2(SafeHandle driverHandle, ref NativeVersionInfo2 versionInfo);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_ReleaseVersionInfo2", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertReleaseVersionInfo2(SafeHandle driverHandle, ref NativeVersionInfo2 versionInfo);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_LocalNetworkBlockEnable", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertLocalNetworkBlockEnable(SafeHandle driverHandle);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_LocalNetworkBlockDisable", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertLocalNetworkBlockDisable(SafeHandle driverHandle);

	/// <summary>
	/// An out bool with no MarshalAs uses the default P/Invoke bool marshaling, a 4-byte Win32
	/// BOOL. That is the same size the explicit UnmanagedType.Bool gives elsewhere.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_IsLocalNetworkBlockEnabled", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertIsLocalNetworkBlockEnabled(SafeHandle driverHandle, out bool enabled);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_GroupBeginTransaction", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertGroupBeginTransaction(SafeHandle driverHandle);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_GroupAbortTransaction", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertGroupAbortTransaction(SafeHandle driverHandle);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_GroupCommitTransaction", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertGroupCommitTransaction(SafeHandle driverHandle);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_GroupReset", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertGroupReset(SafeHandle driverHandle);

	/// <summary>
	/// CharSet.Unicode makes each appsToWhitelist entry a pointer to a null-terminated UTF-16
	/// string. C arrays carry no length, so each array is followed by its count as a pointer-sized
	/// UIntPtr. For example, two interfaces and three apps pass (UIntPtr)2 and (UIntPtr)3.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_KillswitchEnable", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertKillswitchEnable(SafeHandle driverHandle, long[] permittedInterfaces, UIntPtr interfaceCount, string[] appsToWhitelist, UIntPtr appCount, uint[] ipsToWhitelist, UIntPtr ipCount, [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_KillswitchDisable", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertKillswitchDisable(SafeHandle driverHandle);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_IsKillswitchEnabled", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertIsKillswitchEnabled(SafeHandle driverHandle, out bool enabled);

	/// <summary>
	/// Identical parameter list to the kill switch export; only the entry point differs.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_LeakBlockEnable", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertLeakBlockEnable(SafeHandle driverHandle, long[] permittedInterfaces, UIntPtr interfaceCount, string[] appsToWhitelist, UIntPtr appCount, uint[] ipsToWhitelist, UIntPtr ipCount, [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);

	/// <summary>
	/// Only the EntryPoint string binds to the DLL, and it must match the export exactly, as in
	/// Leaks here and Killswitch above. The C# method name can be renamed freely.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_LeaksBlockDisable", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertLeakBlockDisable(SafeHandle driverHandle);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_IsLeaksBlockEnabled", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertIsLeakBlockEnabled(SafeHandle driverHandle, out bool enabled);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_TemporaryLeakBlockEnable", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertTemporaryLeakBlockEnable(SafeHandle driverHandle, long[] permittedInterfaces, UIntPtr interfaceCount, string[] appsToWhitelist, UIntPtr appCount, uint[] ipsToWhitelist, UIntPtr ipCount, [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_TemporaryLeakBlockDisable", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertTemporaryLeakBlockDisable(SafeHandle driverHandle);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_IsTemporaryLeakBlockEnabled", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertIsTemporaryLeakBlockEnabled(SafeHandle driverHandle, out bool enabled);

	/// <summary>
	/// splitForApps has no MarshalAs, so by default it goes as a 4-byte BOOL. The two
	/// NativeBindAddress structs go by ref, so the native side receives their addresses.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_SplitEnable", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertSplitEnable(SafeHandle driverHandle, ref NativeBindAddress splitAddress, ref NativeBindAddress defaultAddress, bool splitForApps, NativePathCommandArgs[] splitApps, UIntPtr splitAppCount, NativePathCommandArgs[] appsToWhitelist, UIntPtr appsToWhitelistCount);

	/// <summary>
	/// These overloads share one C# name, and C# picks between them by array element type. Each one
	/// binds to a different export through EntryPoint.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_SplitEnable2", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertSplitEnable(SafeHandle driverHandle, ref NativeBindAddress splitAddress, ref NativeBindAddress defaultAddress, bool splitForApps, NativePathAccountArgs[] splitApps, UIntPtr splitAppCount, NativePathAccountArgs[] appsToWhitelist, UIntPtr appsToWhitelistCount);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_SplitEnable3", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertSplitEnable(SafeHandle driverHandle, ref NativeBindAddress splitAddress, ref NativeBindAddress defaultAddress, bool splitForApps, NativePathAccountArgsAndChild[] splitApps, UIntPtr splitAppCount, NativePathAccountArgsAndChild[] appsToWhitelist, UIntPtr appsToWhitelistCount);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_IsSplitEnabled", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertIsSplitEnabled(SafeHandle driverHandle, out bool enabled);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_SplitDisable", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertSplitDisable(SafeHandle driverHandle);

	/// <summary>
	/// SOCKADDR_INET is a union of SOCKADDR_IN and SOCKADDR_IN6, so each element takes the size of
	/// the larger IPv6 form whichever family it holds. si_family, at offset zero, tells the native
	/// side which view to read.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_VpnAdapterRebindEnable", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertVpnAdapterRebindEnable(SafeHandle driverHandle, ref NativeBindAddress vpnAdapterAddress, NativePathCommandArgs[] permittedApps, UIntPtr permittedAppCount, Windows.Win32.Networking.WinSock.SOCKADDR_INET[] whitelistRemoteAddr, UIntPtr whitelistRemoteAddrCount);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_VpnAdapterRebindEnable2", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertVpnAdapterRebindEnable(SafeHandle driverHandle, ref NativeBindAddress vpnAdapterAddress, NativePathAccountArgs[] permittedApps, UIntPtr permittedAppCount, Windows.Win32.Networking.WinSock.SOCKADDR_INET[] whitelistRemoteAddr, UIntPtr whitelistRemoteAddrCount);

	/// <summary>
	/// The only rebind export with a range array; the ranges and the remote addresses each travel
	/// with their own count.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_VpnAdapterRebindEnable3", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertVpnAdapterRebindEnable(SafeHandle driverHandle, ref NativeBindAddress vpnAdapterAddress, NativePathAccountArgs[] permittedApps, UIntPtr permittedAppCount, Windows.Win32.Networking.WinSock.SOCKADDR_INET[] whitelistRemoteAddr, UIntPtr whitelistRemoteAddrCount, NativeIpv4RangeAddress[] whitelistIpv4Range, UIntPtr whitelistIpv4RangeCount);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_IsVpnAdapterRebindEnabled", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertIsVpnAdapterRebindEnabled(SafeHandle driverHandle, out bool enabled);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_VpnAdapterRebindDisable", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertVpnAdapterRebindDisable(SafeHandle driverHandle);

	/// <summary>
	/// No driver handle is needed, and CharSet.Unicode sends adapterName as UTF-16. The ids come
	/// back as a native pointer plus a count rather than a managed array, so they have to be read
	/// out of native memory.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_GetInterfaceLuidFromName", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertGetInterfaceLuidFromName(string adapterName, out IntPtr pointerToLocallyUniqueIds, out int locallyUniqueIdsCount);

	/// <summary>
	/// Tunnel addresses go as a NativeBindAddress array and DNS servers as SOCKADDR_INET values,
	/// each array with its own count.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_DNSLeakProtEnable", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertDnsLeakProtectionEnable(SafeHandle driverHandle, NativeBindAddress[] tunnelAddress, UIntPtr tunnelAddressCount, Windows.Win32.Networking.WinSock.SOCKADDR_INET[] permittedDnsServerIps, UIntPtr dnsServerCount);

	/// <summary>
	/// Like the first overload, but identifies tunnels by 64-bit interface ids instead of bind
	/// addresses.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_DNSLeakProtEnable2", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertDnsLeakProtectionEnable(SafeHandle driverHandle, long[] permittedInterfaces, UIntPtr interfaceCount, Windows.Win32.Networking.WinSock.SOCKADDR_INET[] permittedDnsServerIps, UIntPtr dnsServerCount);

	/// <summary>
	/// Adds a second SOCKADDR_INET array, with its own count, for permitted non-DNS servers.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_DNSLeakProtEnable3", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertDnsLeakProtectionEnable(SafeHandle driverHandle, long[] permittedInterfaces, UIntPtr interfaceCount, Windows.Win32.Networking.WinSock.SOCKADDR_INET[] permittedDnsServerIps, UIntPtr dnsServerCount, Windows.Win32.Networking.WinSock.SOCKADDR_INET[] permittedNonDnsServersIps, UIntPtr permittedNonDnsServerCount);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_DNSLeakProtDisable", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertDnsLeakProtectionDisable(SafeHandle driverHandle);

	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_IsDNSLeakProtEnabled", CallingConvention = CallingConvention.StdCall)]
	public static extern int NDivertIsDnsLeakProtectionEnabled(SafeHandle driverHandle, out bool isEnabled);

	/// <summary>
	/// Returns a raw IntPtr, so the marshaler neither converts nor frees what it points to.
	/// NDivertReleaseError takes that pointer back.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_AcquireError", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
	public static extern IntPtr NDivertAcquireError(int errorCode);

	/// <summary>
	/// The parameter is named errorCode but takes the IntPtr returned by NDivertAcquireError, not
	/// the int status code.
	/// </summary>
	[DllImport(NDivertControlDllName, EntryPoint = "NDivert_ReleaseError", CallingConvention = CallingConvention.StdCall)]
	public static extern void NDivertReleaseError(IntPtr errorCode);
}
