using System;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.Models;
using BrareVan.Liberation.OS;

namespace BrareVan.Liberation.NDivert.Wrapper;

/// <summary>
/// A wrapper interface around unmanaged library API implementation 
/// </summary>
internal interface INDivertWrapper
{
    /// <summary>
    /// Gets the unmanaged driver handle associated with NDivert.
    /// </summary>
    /// <param name="driverHandle">Resulting handle.</param>
    int TryGetNDivertDriverHandle(out nint driverHandle);

    /// <summary>
    /// Releases the passed-in managed driver handle so it can be used by other processes.
    /// </summary>
    /// <param name="driverHandle">The unmanaged handle of the driver to release.</param>
    void ReleaseDriverHandle(ref nint driverHandle);

    /// <summary>
    /// Starts the underlying driver with the specified settings.
    /// </summary>
    /// <param name="driverHandle">The handle to the driver to start.</param>
    void DriverStart(SafeHandle driverHandle);

    /// <summary>
    /// Stops capturing and redirecting network traffic.
    /// </summary>
    /// <remarks>
    /// This method must be called in order to cleanly stop the network manipulation.
    /// </remarks>
    void DriverStop(SafeHandle driverHandle);

    /// <summary>
    /// Gets driver version info.
    /// </summary>
    void AcquireVersionInfo(SafeHandle driverHandle, ref NativeVersionInfo versionInfo);

    /// <summary>
    /// Releases previously acquired driver version info.
    /// </summary>
    void ReleaseVersionInfo(SafeHandle driverHandle, ref NativeVersionInfo versionInfo);

    /// <summary>
    /// Starts blocking network connections to the LAN.
    /// </summary>
    /// <remarks>
    /// This method drops all connections to the local network,
    /// so it is necessary to calls that method from within the transaction
    /// and commit it after isc call to disable all other blockers.
    /// </remarks>
    void LocalNetworkBlockEnable(SafeHandle driverHandle);

    /// <summary>
    /// Stops blocking network connections to the LAN.
    /// </summary>
    void LocalNetworkBlockDisable(SafeHandle driverHandle);

    /// <summary>
    /// Gets whether network connections to the LAN are currently being blocked.
    /// </summary>
    bool IsLocalNetworkBlockEnabled(SafeHandle driverHandle);

    /// <summary>
    /// Starts an transaction creating blocking rules.
    /// 
    /// All subsequent non-reset calls will happen within this transaction
    /// until NDivertGroupCommitTransaction()
    /// is called.
    /// </summary>
    void GroupBeginTransaction(SafeHandle driverHandle);

    /// <summary>
    /// Commits transaction.
    /// </summary>
    void GroupCommitTransaction(SafeHandle driverHandle);

    /// <summary>
    /// Aborted transaction.
    /// </summary>
    void GroupAbortTransaction(SafeHandle driverHandle);

    /// <summary>
    /// Removes any current group settings, including VPN bind and split-tunneling apps.
    /// </summary>
    void GroupReset(SafeHandle driverHandle);

    /// <summary>
    /// Starts the killswitch. The killswitch blocks any network traffic with the exception of the specified interfaces and apps.
    /// </summary>
    /// <param name="permittedInterfaces">An array of OS-specific network interface ids that are allowed to be used even during the killswitch.</param>
    /// <param name="appsToWhitelist">An array of OS-specific app paths that are allowed to be used even during the killswitch.</param>
    /// <param name="ipsToWhitelist">An array of IPs (raw ip bytes) that are allowed to be used even during the killswitch.</param>
    /// <param name="allowIncomingConnections">Whether to keep allowing incoming network traffic even during the killswitch.</param>
    void KillSwitchEnable(SafeHandle driverHandle, long[] permittedInterfaces, string[] appsToWhitelist, uint[] ipsToWhitelist, bool allowIncomingConnections);

    /// <summary>
    /// Stops the killswitch. Does nothing if the killswitch is already inactive.
    /// </summary>
    void KillSwitchDisable(SafeHandle driverHandle);

    /// <summary>
    /// Gets whether killswitch is currently active.
    /// </summary>
    bool IsKillSwitchEnabled(SafeHandle driverHandle);


    /// <summary>
    /// Starts the leak protection. Blocks the basic network traffic and any leaking dns traffic to networks
    /// other than the network used by the VPN tunnel interface.
    /// </summary>
    /// <param name="permittedInterface">An array of OS-specific network interface ids that are allowed to be used even during the leak protection.</param>
    /// <param name="whitelistedApps">An array of OS-specific app paths that are allowed to be used even during the leak protection.</param>
    /// <param name="whitelistedIps">An array of IPs (raw ip bytes) that are allowed to be used even during leak protection.</param>
    /// <param name="allowIncomingConnections">Whether to keep allowing incoming network traffic even during leak protection.</param>
    void LeakBlockEnable(SafeHandle driverHandle, long[] permittedInterface, string[] whitelistedApps, uint[] whitelistedIps, bool allowIncomingConnections);

    /// <summary>
    /// Stops the leak protection. Does nothing if the leak protection is already inactive.
    /// </summary>
    void LeakBlockDisable(SafeHandle driverHandle);

    /// <summary>
    /// Gets whether leak protection is currently active.
    /// </summary>
    bool IsLeakBlockEnabled(SafeHandle driverHandle);

    /// <summary>
    /// Starts a transaction where all of the following settings are set,
    /// but stays in effect until <c>NDivertGroupReset()</c> is called.
    /// This is useful for allowing VPN connectivity to be set up
    /// without the VPN bind or split-tunneling potentially redirecting its traffic.
    /// </summary>
    /// <param name="permittedInterface">An array of OS-specific network interface ids that are allowed to be used even during the killswitch.</param>
    /// <param name="whitelistedApps">An array of OS-specific app paths that are allowed to be used even during the killswitch.</param>
    /// <param name="whitelistedIps">An array of IPs (raw ip bytes) that are allowed to be used even during the killswitch.</param>
    /// <param name="allowIncomingConnections">Whether to keep allowing incoming network traffic even during the killswitch.</param>
    void TemporaryLeakBlockEnable(SafeHandle driverHandle, long[] permittedInterface, string[] whitelistedApps, uint[] whitelistedIps, bool allowIncomingConnections);

    /// <summary>
    /// Stops the leak protection. Does nothing if the leak protection is already inactive.
    /// </summary>
    void TemporaryLeakBlockDisable(SafeHandle driverHandle);

    /// <summary>
    /// Gets whether leak protection is currently active.
    /// </summary>
    bool IsTemporaryLeakBlockEnabled(SafeHandle driverHandle);


    /// <summary>
    /// Start redirecting outgoing traffic matching a specific set of requirements.
    /// </summary>
    /// <param name="splitAddress">The IP and IPv6 digital sockets/addresses to redirect.</param>
    /// <param name="defaultAddress">The IP and IPv6 digital sockets/addresses the driver should fall back to when the source IP and IPv6 in splitAddress is not available on the system anymore.</param>
    /// <param name="splitForApps">Whether to redirect packets which _are_ from the specified paths (<c>true</c>) or _are not_ from the specified paths (<c>false</c>, default).</param>
    /// <param name="splitApps">An array of OS-specific app paths. Depending on <c>splitForApps</c>, only traffic from or not from these paths should be redirected. Path types can be mixed, i.e. one path can be an app and another path can be a folder.</param>
    /// <param name="appsToWhitelist">An array of OS-specific app paths that are allowed to be used even during the split.</param>
    void SplitEnable(SafeHandle driverHandle, IpAddressConfiguration splitAddress, IpAddressConfiguration defaultAddress, bool splitForApps, NDivertPathCommandArgs[] splitApps, NDivertPathCommandArgs[] appsToWhitelist);

    /// <summary>
    /// Start redirecting outgoing traffic matching a specific set of requirements.
    /// </summary>
    /// <param name="splitAddress">The IP and IPv6 digital sockets/addresses to redirect.</param>
    /// <param name="defaultAddress">The IP and IPv6 digital sockets/addresses the driver should fall back to when the source IP and IPv6 in splitAddress is not available on the system anymore.</param>
    /// <param name="splitForApps">Whether to redirect packets which _are_ from the specified paths (<c>true</c>) or _are not_ from the specified paths (<c>false</c>, default).</param>
    /// <param name="splitApps">An array of OS-specific app paths. Depending on <c>splitForApps</c>, only traffic from or not from these paths should be redirected. Path types can be mixed, i.e. one path can be an app and another path can be a folder.</param>
    /// <param name="appsToWhitelist">An array of OS-specific app paths that are allowed to be used even during the split.</param>
    void SplitEnable(SafeHandle driverHandle, IpAddressConfiguration splitAddress, IpAddressConfiguration defaultAddress, bool splitForApps, NDivertPathAccountArgs[] splitApps, NDivertPathAccountArgs[] appsToWhitelist);

    /// <summary>
    /// Stops the VPN binding and split-tunneling. Does nothing if the VPN binding and split-tunneling is already inactive.
    /// </summary>
    void SplitDisable(SafeHandle driverHandle);

    /// <summary>
    /// Gets whether VPN binding and split-tunneling is currently active.
    /// </summary>
    bool IsSplitEnabled(SafeHandle driverHandle);

    /// <summary>
    /// Start changing the source IP and source IPv6 of a packet so it will match the VPN adapter we bind to.
    /// </summary>
    /// <param name="vpnAdapterAddress">The IP and IPv6 digital sockets/addresses the driver should use for the tunnel interface.</param>
    /// <param name="permittedApps">An array of OS-specific app paths. For binding it must be an app path, not a folder path.</param>
    /// <param name="whitelistedRemoteAddresses">An array of allowed bypass routes. The driver will not rebind packets going to these destinations.</param>
    void VpnAdapterRebindEnable(SafeHandle driverHandle, IpAddressConfiguration vpnAdapterAddress, NDivertPathCommandArgs[] permittedApps, IPAddress[] whitelistedRemoteAddresses);

    /// <summary>
    /// Start changing the source IP and source IPv6 of a packet so it will match the VPN adapter we bind to.
    /// </summary>
    /// <param name="vpnAdapterAddress">The IP and IPv6 digital sockets/addresses the driver should use for the tunnel interface.</param>
    /// <param name="permittedApps">An array of OS-specific app paths. For binding it must be an app path, not a folder path.</param>
    /// <param name="whitelistedRemoteAddresses">An array of allowed bypass routes. The driver will not rebind packets going to these destinations.</param>
    void VpnAdapterRebindEnable(SafeHandle driverHandle, IpAddressConfiguration vpnAdapterAddress, NDivertPathAccountArgs[] permittedApps, IPAddress[] whitelistedRemoteAddresses);

    /// <summary>
    /// Stops VPN bind. Does nothing if the VPN bind is already inactive.
    /// </summary>
    void VpnAdapterRebindDisable(SafeHandle driverHandle);

    /// <summary>
    /// Gets whether VPN bind is currently active.
    /// </summary>
    bool IsVpnAdapterRebindEnabled(SafeHandle driverHandle);

    /// <summary>
    /// Returns the Locally Unique Adapter ID/Luid of the specified adapter (interface).
    /// </summary>
    /// <param name="interfaceDescriptionsAndFriendlyNames">
    /// Can be one of the following:
    /// <list type="bullet">
    /// <item>An OS-specific network adapter's interface ID; or</item>
    /// <item>The adapter's GUID; or</item>
    /// <item>The adapter's interface description; or</item>
    /// <item>The adapter's friendly name (the one shown in the Windows Control Panel Network Connections).</item>
    /// </list>
    /// </param>
    long[] GetLocallyUniqueIds(string[] interfaceDescriptionsAndFriendlyNames);

    /// <summary>
    /// Starts blocking dns queries to dns servers other than the ones mentioned by the user and allows queries to the specified ip addresses.
    /// </summary>
    /// <param name="tunnelAddresses">The IP and IPv6 digital sockets/addresses of the tunnel interface.</param>
    /// <param name="permittedDnsServers">An array of allowed dns servers. Queries and responses to and from these dns servers will be permitted</param>
    void DnsLeakProtectionEnable(SafeHandle driverHandle, IpAddressConfiguration[] tunnelAddresses, IPAddress[] permittedDnsServers);

    /// <summary>
    /// Starts blocking dns queries to dns servers other than the ones mentioned by the user and allows queries to the specified ip addresses.
    /// </summary>
    /// <param name="tunnelLuids">The locally unique ids of the tunnel interfaces.</param>
    /// <param name="permittedDnsServers">An array of allowed dns servers. Queries and responses to and from these dns servers will be permitted</param>
    void DnsLeakProtectionEnable(SafeHandle driverHandle, long[] tunnelLuids, IPAddress[] permittedDnsServers);

    /// <summary>
    /// Starts blocking dns queries to dns servers other than the ones mentioned by the user and allows queries to the specified ip addresses.
    /// </summary>
    /// <param name="tunnelLuids">The locally unique ids of the tunnel interfaces.</param>
    /// <param name="permittedDnsServers">An array of allowed dns servers. Queries and responses to and from these dns servers will be permitted</param>
    /// <param name="permittedNonDnsServers">An array of allowed servers for non-dns traffic</param>
    void DnsLeakProtectionEnable(SafeHandle driverHandle, long[] tunnelLuids, IPAddress[] permittedDnsServers, IPAddress[] permittedNonDnsServers);

    /// <summary>
    /// Disable blocking dns queries.
    /// </summary>
    void DnsLeakProtectionDisable(SafeHandle driverHandle);

    /// <summary>
    /// Gets whether DNS leak protection is currently active.
    /// </summary>
    bool IsDnsLeakProtectionEnabled(SafeHandle driverHandle);
}
