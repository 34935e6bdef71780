using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Vanara.PInvoke;
using Vanara.PInvoke.Ws2_32;

namespace BrareVan.Liberation.NDivert.Wrapper;

/// <summary>
/// Excluded from coverage because every member is a P/Invoke into the native control library and
/// cannot run without the driver installed.
/// </summary>
[ExcludeFromCodeCoverage]
internal static class NDivertControlDll
{
    /// <summary>
    /// Every import resolves this one file name through the normal DLL search order, so renaming or
    /// relocating the library must be matched here or every call fails with DllNotFoundException on
    /// first use.
    /// </summary>
    private const string NDivertControlDllName = "NDivertControl.dll";

    /// <summary>
    /// Gets the unmanaged driver handle associated with NDivert.
    /// </summary>
    /// <param name="driverHandle">Resulting handle.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_AcquireDriver")]
    public static extern int NDivertAcquireDriver(out nint driverHandle);

    /// <summary>
    /// Releases the passed-in managed driver handle so it can be used by other processes.
    /// </summary>
    /// <param name="driverHandle">The unmanaged handle of the driver to release.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseDriver")]
    public static extern int NDivertReleaseDriver(ref nint driverHandle);

    /// <summary>
    /// Starts the underlying driver with the specified settings.
    /// </summary>
    /// <param name="driverHandle">The handle to the driver to start.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DriverStart")]
    public static extern int NDivertDriverStart(SafeHandle driverHandle);

    /// <summary>
    /// Stops capturing and redirecting network traffic.
    /// </summary>
    /// <remarks>
    /// This method must be called in order to cleanly stop the network manipulation.
    /// </remarks>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DriverStop")]
    public static extern int NDivertDriverStop(SafeHandle driverHandle);

    /// <summary>
    /// Gets driver version info.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_AcquireVersionInfo")]
    public static extern int NDivertAcquireVersionInfo(SafeHandle driverHandle, ref NativeVersionInfo versionInfo);

    /// <summary>
    /// Releases previously acquired driver version info.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseVersionInfo")]
    public static extern int NDivertReleaseVersionInfo(SafeHandle driverHandle, ref NativeVersionInfo versionInfo);

    /// <summary>
    /// Starts blocking network connections to the LAN.
    /// </summary>
    /// <remarks>
    /// This method drops all connections to the local network,
    /// so it is necessary to calls that method from within the transaction
    /// and commit it after isc call to disable all other blockers.
    /// </remarks>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_LocalNetworkBlockEnable")]
    public static extern int NDivertLocalNetworkBlockEnable(SafeHandle driverHandle);

    /// <summary>
    /// Stops blocking network connections to the LAN.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_LocalNetworkBlockDisable")]
    public static extern int NDivertLocalNetworkBlockDisable(SafeHandle driverHandle);

    /// <summary>
    /// Gets whether network connections to the LAN are currently being blocked.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsLocalNetworkBlockEnabled")]
    public static extern int NDivertIsLocalNetworkBlockEnabled(SafeHandle driverHandle, out bool enabled);

    /// <summary>
    /// Starts an transaction creating blocking rules.
    /// 
    /// All subsequent non-reset calls will happen within this transaction
    /// until NDivertGroupCommitTransaction()
    /// is called.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupBeginTransaction")]
    public static extern int NDivertGroupBeginTransaction(SafeHandle driverHandle);

    /// <summary>
    /// Aborted transaction.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupAbortTransaction")]
    public static extern int NDivertGroupAbortTransaction(SafeHandle driverHandle);

    /// <summary>
    /// Commits transaction.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupCommitTransaction")]
    public static extern int NDivertGroupCommitTransaction(SafeHandle driverHandle);

    /// <summary>
    /// Removes any current group settings, including VPN bind and split-tunneling apps.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupReset")]
    public static extern int NDivertGroupReset(SafeHandle driverHandle);

    /// <summary>
    /// Starts the killswitch. The killswitch blocks any network traffic with the exception of the specified interfaces and apps.
    /// </summary>
    /// <param name="permittedInterfaces">An array of OS-specific network interface ids that are allowed to be used even during the killswitch.</param>
    /// <param name="interfaceCount">The number of specified permittedInterfaces.</param>
    /// <param name="appsToWhitelist">An array of OS-specific app paths that are allowed to be used even during the killswitch.</param>
    /// <param name="appCount">The number of specified appsToWhitelist.</param>
    /// <param name="ipsToWhitelist">An array of IPs (raw ip bytes) that are allowed to be used even during the killswitch.</param>
    /// <param name="ipCount">The number of specified ipsToWhitelist.</param>
    /// <param name="allowIncomingConnections">Whether to keep allowing incoming network traffic even during the killswitch.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_KillswitchEnable", CharSet = CharSet.Unicode)]
    public static extern int NDivertKillswitchEnable(SafeHandle driverHandle, long[] permittedInterfaces, nuint interfaceCount, string[] appsToWhitelist, nuint appCount, uint[] ipsToWhitelist, nuint ipCount,
        [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);

    /// <summary>
    /// Stops the killswitch. Does nothing if the killswitch is already inactive.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_KillswitchDisable")]
    public static extern int NDivertKillswitchDisable(SafeHandle driverHandle);

    /// <summary>
    /// Gets whether killswitch is currently active.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsKillswitchEnabled")]
    public static extern int NDivertIsKillswitchEnabled(SafeHandle driverHandle, out bool enabled);

    /// <summary>
    /// Starts the leak protection. Blocks the basic network traffic and any leaking dns traffic to networks
    /// other than the network used by the VPN tunnel interface.
    /// </summary>
    /// <param name="permittedInterfaces">An array of OS-specific network interface ids that are allowed to be used even during the leak protection.</param>
    /// <param name="interfaceCount">The number of specified permittedInterfaces.</param>
    /// <param name="appsToWhitelist">An array of OS-specific app paths that are allowed to be used even during the leak protection.</param>
    /// <param name="appCount">The number of specified appsToWhitelist.</param>
    /// <param name="ipsToWhitelist">An array of IPs (raw ip bytes) that are allowed to be used even during the leak protection.</param>
    /// <param name="ipCount">The number of specified ipsToWhitelist.</param>
    /// <param name="allowIncomingConnections">Whether to keep allowing incoming network traffic even during the leak protection.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_LeakBlockEnable", CharSet = CharSet.Unicode)]
    public static extern int NDivertLeakBlockEnable(SafeHandle driverHandle, long[] permittedInterfaces, nuint interfaceCount, string[] appsToWhitelist, nuint appCount, uint[] ipsToWhitelist, nuint ipCount,
        [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);

    /// <summary>
    /// Stops the leak protection. Does nothing if the leak protection is already inactive.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_LeaksBlockDisable")]
    public static extern int NDivertLeakBlockDisable(SafeHandle driverHandle);

    /// <summary>
    /// Checks whether LDP is enabled
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsLeaksBlockEnabled")]
    public static extern int NDivertIsLeakBlockEnabled(SafeHandle driverHandle, out bool enabled);

    /// <summary>
    /// Starts a transaction where all of the following settings are set,
    /// but stays in effect until <c>NDivertGroupReset()</c> is called.
    /// This is useful for allowing VPN connectivity to be set up
    /// without the VPN bind or split-tunneling potentially redirecting its traffic.
    /// </summary>
    /// <param name="permittedInterfaces">An array of OS-specific network interface ids that are allowed to be used even during the killswitch.</param>
    /// <param name="interfaceCount">The number of specified permittedInterfaces.</param>
    /// <param name="appsToWhitelist">An array of OS-specific app paths that are allowed to be used even during the killswitch.</param>
    /// <param name="appCount">The number of specified appsToWhitelist.</param>
    /// <param name="ipsToWhitelist">An array of IPs (raw ip bytes) that are allowed to be used even during the killswitch.</param>
    /// <param name="ipCount">The number of specified ipsToWhitelist.</param>
    /// <param name="allowIncomingConnections">Whether to keep allowing incoming network traffic even during the killswitch.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_TemporaryLeakBlockEnable", CharSet = CharSet.Unicode)]
    public static extern int NDivertTemporaryLeakBlockEnable(SafeHandle driverHandle, long[] permittedInterfaces, nuint interfaceCount, string[] appsToWhitelist, nuint appCount, uint[] ipsToWhitelist, nuint ipCount,
        [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);

    /// <summary>
    /// Stops the leak protection. Does nothing if the leak protection is already inactive.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_TemporaryLeakBlockDisable")]
    public static extern int NDivertTemporaryLeakBlockDisable(SafeHandle driverHandle);

    /// <summary>
    /// Gets whether leak protection is currently active.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsTemporaryLeakBlockEnabled")]
    public static extern int NDivertIsTemporaryLeakBlockEnabled(SafeHandle driverHandle, out bool enabled);

    /// <summary>
    /// Start redirecting outgoing traffic matching a specific set of requirements.
    /// </summary>
    /// <param name="splitAddress">Pointer to the IP and IPv6 digital sockets/addresses to redirect. Set to 0 to fill in the current local system IPs automatically.</param>
    /// <param name="defaultAddress">Pointer to the IP and IPv6 digital sockets/addresses the driver should fall back to when the source IP and IPv6 in splitAddress is not available on the system anymore. Set to 0 to use whatever the driver thinks is the best choice.</param>
    /// <param name="splitForApps">Whether to redirect packets which _are_ from the specified paths (<c>true</c>) or _are not_ from the specified paths (<c>false</c>, default).</param>
    /// <param name="splitApps">An array of OS-specific app paths. Depending on <c>splitForApps</c>, only traffic from or not from these paths should be redirected. Path types can be mixed, i.e. one path can be an app and another path can be a folder.</param>
    /// <param name="appsToWhitelist">An array of OS-specific app paths that are allowed to be used even during the split.</param>
    /// <param name="splitAppCount">The number of specified splitApps.</param>
    /// <param name="appsToWhitelistCount">The number of specified appsToWhitelist.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_SplitEnable")]
    public static extern int NDivertSplitEnable(SafeHandle driverHandle, ref NativeBindAddress splitAddress, ref NativeBindAddress defaultAddress,
        bool splitForApps, NativePathCommandArgs[] splitApps, nuint splitAppCount, NativePathCommandArgs[] appsToWhitelist, nuint appsToWhitelistCount);

    /// <summary>
    /// Start redirecting outgoing traffic matching a specific set of requirements.
    /// </summary>
    /// <param name="splitAddress">Pointer to the IP and IPv6 digital sockets/addresses to redirect. Set to 0 to fill in the current local system IPs automatically.</param>
    /// <param name="defaultAddress">Pointer to the IP and IPv6 digital sockets/addresses the driver should fall back to when the source IP and IPv6 in splitAddress is not available on the system anymore. Set to 0 to use whatever the driver thinks is the best choice.</param>
    /// <param name="splitForApps">Whether to redirect packets which _are_ from the specified paths (<c>true</c>) or _are not_ from the specified paths (<c>false</c>, default).</param>
    /// <param name="splitApps">An array of OS-specific app paths. Depending on <c>splitForApps</c>, only traffic from or not from these paths should be redirected. Path types can be mixed, i.e. one path can be an app and another path can be a folder.</param>
    /// <param name="appsToWhitelist">An array of OS-specific app paths that are allowed to be used even during the split.</param>
    /// <param name="splitAppCount">The number of specified splitApps.</param>
    /// <param name="appsToWhitelistCount">The number of specified appsToWhitelist.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_SplitEnable2")]
    public static extern int NDivertSplitEnable(SafeHandle driverHandle, ref NativeBindAddress splitAddress, ref NativeBindAddress defaultAddress,
        bool splitForApps, NativePathAccountArgs[] splitApps, nuint splitAppCount, NativePathAccountArgs[] appsToWhitelist, nuint appsToWhitelistCount);

    /// <summary>
    /// Check whether split tunnel is enabled
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsSplitEnabled")]
    public static extern int NDivertIsSplitEnabled(SafeHandle driverHandle, out bool enabled);

    /// <summary>
    /// Stops the VPN binding and split-tunneling. Does nothing if the VPN binding and split-tunneling is already inactive.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_SplitDisable")]
    public static extern int NDivertSplitDisable(SafeHandle driverHandle);

    /// <summary>
    /// Start changing the source IP and source IPv6 of a packet so it will match the VPN adapter we bind to.
    /// </summary>
    /// <param name="vpnAdapterAddress">Pointer to the IP and IPv6 digital sockets/addresses the driver should use for the tunnel interface. Set to 0 to fill in the current local system IPs automatically.</param>
    /// <param name="permittedApps">An array of OS-specific app paths. For binding it must be an app path, not a folder path.</param>
    /// <param name="permittedAppCount">The number of specified permittedApps.</param>
    /// <param name="whitelistRemoteAddr">An array of allowed bypass routes. The driver will not rebind packets going to these destinations.</param>
    /// <param name="whitelistRemoteAddrCount">The number of specified whitelistRemoteAddr.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_VpnAdapterRebindEnable")]
    public static extern int NDivertVpnAdapterRebindEnable(SafeHandle driverHandle, ref NativeBindAddress vpnAdapterAddress, NativePathCommandArgs[] permittedApps, nuint permittedAppCount,
        SOCKADDR_INET[] whitelistRemoteAddr, nuint whitelistRemoteAddrCount);

    /// <summary>
    /// Start changing the source IP and source IPv6 of a packet so it will match the VPN adapter we bind to.
    /// </summary>
    /// <param name="vpnAdapterAddress">Pointer to the IP and IPv6 digital sockets/addresses the driver should use for the tunnel interface. Set to 0 to fill in the current local system IPs automatically.</param>
    /// <param name="permittedApps">An array of OS-specific app paths. For binding it must be an app path, not a folder path.</param>
    /// <param name="permittedAppCount">The number of specified permittedApps.</param>
    /// <param name="whitelistRemoteAddr">An array of allowed bypass routes. The driver will not rebind packets going to these destinations.</param>
    /// <param name="whitelistRemoteAddrCount">The number of specified whitelistRemoteAddr.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_VpnAdapterRebindEnable2")]
    public static extern int NDivertVpnAdapterRebindEnable(SafeHandle driverHandle, ref NativeBindAddress vpnAdapterAddress, NativePathAccountArgs[] permittedApps, nuint permittedAppCount,
        SOCKADDR_INET[] whitelistRemoteAddr, nuint whitelistRemoteAddrCount);

    /// <summary>
    /// Checks whether bind is enabled
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsVpnAdapterRebindEnabled")]
    public static extern int NDivertIsVpnAdapterRebindEnabled(SafeHandle driverHandle, out bool enabled);

    /// <summary>
    /// Stops VPN bind. Does nothing if the VPN bind is already inactive.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_VpnAdapterRebindDisable")]
    public static extern int NDivertVpnAdapterRebindDisable(SafeHandle driverHandle);

    /// <summary>
    /// Returns the Locally Unique Adapter ID/Luid of the specified adapter (interface).
    /// </summary>
    /// <param name="adapterName">
    /// Can be one of the following:
    /// <list type="bullet">
    /// <item>An OS-specific network adapter's interface ID; or</item>
    /// <item>The adapter's GUID; or</item>
    /// <item>The adapter's interface description; or</item>
    /// <item>The adapter's friendly name (the one shown in the Windows Control Panel Network Connections).</item>
    /// </list>
    /// <para>
    /// If 0, the OS-specific ID of the default adapter (i.e. the adapter the IP
    /// stack reports as highest priority) will be used instead.
    /// </para>
    /// </param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GetInterfaceLuidFromName", CharSet = CharSet.Unicode)]
    public static extern int NDivertGetInterfaceLuidFromName(string adapterName, out nint pointerToLocallyUniqueIds, out int locallyUniqueIdsCount);

    /// <summary>
    /// Starts blocking dns queries to dns servers other than the ones mentioned by the user and allows queries to the specified ip addresses.
    /// </summary>
    /// <param name="tunnelAddress">Pointer to the IP and IPv6 digital sockets/addresses the driver should use for the tunnel interface. Set to 0 to fill in the current local system IPs automatically.</param>
    /// <param name="tunnelAddressCount">The number of specified tunnelAddress.</param>
    /// <param name="permittedDnsServerIps">An array of allowed dns servers. Queries and responses to and from these dns servers will be permitted</param>
    /// <param name="dnsServerCount">The number of specified permittedDnsServerIps.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DNSLeakProtEnable")]
    public static extern int NDivertDnsLeakProtectionEnable(SafeHandle driverHandle, NativeBindAddress[] tunnelAddress, nuint tunnelAddressCount, SOCKADDR_INET[] permittedDnsServerIps, nuint dnsServerCount);

    /// <summary>
    /// Starts blocking dns queries to dns servers other than the ones mentioned by the user and allows queries to the specified ip addresses.
    /// </summary>
    /// <param name="permittedInterfaces">An array of OS-specific network interface ids that are allowed to be used even with dns leak protection. Set to 0 to use the default adapter.</param>
    /// <param name="interfaceCount">The number of specified permittedInterfaces.</param>
    /// <param name="permittedDnsServerIps">An array of allowed dns servers. Queries and responses to and from these dns servers will be permitted</param>
    /// <param name="dnsServerCount">The number of specified permittedDnsServerIps.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DNSLeakProtEnable2")]
    public static extern int NDivertDnsLeakProtectionEnable(SafeHandle driverHandle, long[] permittedInterfaces, nuint interfaceCount, SOCKADDR_INET[] permittedDnsServerIps, nuint dnsServerCount);

    /// <summary>
    /// Starts blocking dns queries to dns servers other than the ones mentioned by the user and allows queries to the specified ip addresses.
    /// </summary>
    /// <param name="permittedInterfaces">An array of OS-specific network interface ids that are allowed to be used even with dns leak protection. Set to 0 to use the default adapter.</param>
    /// <param name="interfaceCount">The number of specified permittedInterfaces.</param>
    /// <param name="permittedDnsServerIps">An array of allowed servers. Queries and responses to and from these dns servers will be permitted</param>
    /// <param name="dnsServerCount">The number of specified permittedDnsServerIps.</param>
    /// <param name="permittedNonDnsServersIps">An array of allowed servers for non-DNS traffic</param>
    /// <param name="permittedNonDnsServerCount">The number of specified permittedNonDnsServersIps.</param>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DNSLeakProtEnable3")]
    public static extern int NDivertDnsLeakProtectionEnable(SafeHandle driverHandle, long[] permittedInterfaces, nuint interfaceCount, SOCKADDR_INET[] permittedDnsServerIps, nuint dnsServerCount,
        SOCKADDR_INET[] permittedNonDnsServersIps, nuint permittedNonDnsServerCount);

    /// <summary>
    /// Disable blocking dns queries.
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DNSLeakProtDisable")]
    public static extern int NDivertDnsLeakProtectionDisable(SafeHandle driverHandle);

    /// <summary>
    /// Checks whether DLP is enabled
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsDNSLeakProtEnabled")]
    public static extern int NDivertIsDnsLeakProtectionEnabled(SafeHandle driverHandle, out bool isEnabled);

    /// <summary>
    /// Returns the message that describes the error passed as an argument.
    /// Must be freed by NDivert_ReleaseError().
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "NDivert_AcquireError")]
    public static extern nint NDivertAcquireError(int errorCode);

    /// <summary>
    /// Releases a previously acquired error
    /// Must be called with the same unmanaged pointer that was returned by NDivert_AcquireError().
    /// </summary>
    [DllImport(NDivertControlDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseError")]
    public static extern void NDivertReleaseError(nint errorCode);
}
