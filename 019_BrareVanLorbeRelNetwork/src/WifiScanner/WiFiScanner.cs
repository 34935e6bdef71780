/*
 * Reads wireless interfaces and visible networks through native WLAN calls on a client handle
 * opened in the constructor, and grades each network's security from its authentication and
 * cipher. Network listing and interface queries first ask a capability facade for access and give
 * null or default when access is not Allowed. Results from each interface are merged into one
 * list; a Win32Exception on one interface is logged and that interface is skipped, and an empty
 * total is reported as null. Native memory returned by each call is copied into managed objects
 * and then freed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Network.Contracts.AppCapabilities;
using BrareVan.LorbeRel.Network.Contracts.WifiScanner;
using BrareVan.LorbeRel.WifiSec;
using BrareVan.LorbeRel.WifiSec.Enum;
using BrareVan.LorbeRel.WifiSec.WlanAPI;
using BrareVan.LorbeRel.WifiSec.WlanAPI.Enum;
using DOT11_SSID = BrareVan.LorbeRel.WifiSec.WlanAPI.DOT11_SSID;
using WLAN_INTERFACE_INFO = BrareVan.LorbeRel.WifiSec.WlanAPI.WlanInterfaceInfo;
using WLAN_NETWORK_INFO =  BrareVan.LorbeRel.WifiSec.WlanAPI.WlanNetworkInfo;

namespace BrareVan.LorbeRel.Network.WifiScanner;

internal class WiFiScanner : IWiFiScanner
{
    private readonly IWiFiCapabilityFacade _wiFiCapabilityFacade;
    private readonly ILogger<WiFiScanner> _logger;
    protected readonly IWlanPInvokeWrapper WlanPInvokeWrapper;
    /// <summary>
    /// Stays IntPtr.Zero when the WLAN service was not running at construction, and Close sets it
    /// back to zero after closing.
    /// </summary>
    protected IntPtr Handle;

    /// <summary>
    /// Check if the WiFi service is available.
    /// </summary>
    public bool IsWifiServiceAvailable
    {
        get
        {
            // The service status is queried again on every read; any exception, such as the
            // service not existing on the machine, counts as unavailable.
            try
            {
                using ServiceController service = new("WlanSvc");
                return service.Status == ServiceControllerStatus.Running;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public WiFiScanner(
        IWlanPInvokeWrapper wlanPInvoke,
        IWiFiCapabilityFacade wiFiCapabilityFacade,
        ILogger<WiFiScanner> logger)
    {
        _wiFiCapabilityFacade = wiFiCapabilityFacade;
        _logger = logger;
        WlanPInvokeWrapper = wlanPInvoke;
        uint negotiatedVersion = new();

        // The handle is opened only when the service is running, and the negotiated version is not
        // kept.
        if (IsWifiServiceAvailable)
        {
            WlanPInvoke.ThrowIfError(WlanPInvoke.WlanOpenHandle(
                    WlanPInvoke.WLAN_CLIENT_VERSION_XP_SP2,
                    IntPtr.Zero,
                    out negotiatedVersion,
                    out Handle));
        }
    }

    /// <inheritdoc />
    public IReadOnlyList<global::BrareVan.LorbeRel.WifiSec.WiFiInterface> GetInterfaces()
    {
        WlanPInvoke.ThrowIfError(WlanPInvoke.WlanEnumInterfaces(Handle, IntPtr.Zero, out IntPtr listMemory));
        try
        {
            // ToList builds the managed copies before the finally frees the native list; a
            // deferred Select would read memory that has already been freed.
            return WlanPInvoke.GetListFromWlanMemory<WlanInterfaceInfo>(listMemory)
                .Select(p => new global::BrareVan.LorbeRel.WifiSec.WiFiInterface(p))
                .ToList();
        }
        finally
        {
            WlanPInvoke.WlanFreeMemory(listMemory);
        }
    }

    /// <inheritdoc />
    public async Task<IReadOnlyList<WiFiNetwork>?> GetNetworksOnInterface(Guid interfaceId)
    {
        // Any status other than Allowed gives null, which GetNetworks skips rather than treating
        // as an error.
        if (await _wiFiCapabilityFacade.CheckAccess()
            != WiFiCapabilityAccessStatus.Allowed)
            return null;

        WlanPInvoke.ThrowIfError(WlanPInvoke.WlanGetAvailableNetworkList(
            Handle, interfaceId, WlanGetAvailableNetworkFlags.None, IntPtr.Zero, out IntPtr listMemory));
        try
        {
            return WlanPInvoke.GetListFromWlanMemory<WLAN_NETWORK_INFO>(listMemory)
                .Select(p => new global::BrareVan.LorbeRel.WifiSec.WiFiNetwork(p))
                .ToList();
        }
        finally
        {
            WlanPInvoke.WlanFreeMemory(listMemory);
        }
    }

    /// <inheritdoc />
    public async Task<IReadOnlyList<WiFiNetwork>?> GetNetworks()
    {
        // GetInterfaces is outside the try, so a failure to enumerate interfaces reaches the
        // caller instead of being logged.
        IReadOnlyList<global::BrareVan.LorbeRel.WifiSec.WiFiInterface> interfaces = GetInterfaces();
        IReadOnlyList<WiFiNetwork>? networks = new List<WiFiNetwork>();
        foreach (global::BrareVan.LorbeRel.WifiSec.WiFiInterface i in interfaces)
        {
            try
            {
                IReadOnlyList<WiFiNetwork>? currentInterfaceNetworkList =
                    await GetNetworksOnInterface(i.InterfaceId);
                if (currentInterfaceNetworkList == null) continue;

                // Lists are appended by building a new list, and networks on different interfaces
                // that share an SSID are all kept.
                networks = networks.Concat(currentInterfaceNetworkList).ToList();
            }
            catch (Win32Exception ex)
            {
                _logger.LogError(ex, "Unexpected exception while getting networks");
            }
        }

        // Null means nothing was found on any interface, whether because access was denied, errors
        // were logged, or no networks were visible.
        return networks.Count == 0 ? null : networks;
    }

    /// <summary>
    ///     Evaluate network.
    /// </summary>
    /// <returns>Returns network evaluation in the given network.</returns>
    public WiFiNetworkEvaluation EvaluateNetwork(WiFiNetwork network)
    {
        // Flags are ORed onto the starting Secure value. For example, an authentication outside
        // the set in IsAuthenticationSecure with a Ccmp cipher adds Insecure and Danger, while
        // Wpa2Psk with a non-Ccmp cipher adds Weak and Danger.
        WiFiEvaluation ev = WiFiEvaluation.Secure;
        if (!IsAuthenticationSecure(network.Authentication))
        {
            ev |= WiFiEvaluation.Insecure;
            ev |= WiFiEvaluation.Danger;
        }

        // Only Ccmp passes; every other cipher value adds Weak and Danger.
        if (network.Cipher != WiFiCipher.Ccmp)
        {
            ev |= WiFiEvaluation.Weak;
            ev |= WiFiEvaluation.Danger;
        }

        return new WiFiNetworkEvaluation(network.SSID, ev);
    }

    /// <inheritdoc />
    public async Task<IReadOnlyList<WiFiNetworkEvaluation>?> EvaluateNetwork(string ssid)
    {
        IReadOnlyList<WiFiNetwork>? networks = await GetNetworks();

        // Null comes only from GetNetworks finding nothing; when networks exist but none matches
        // the SSID, an empty list is returned.
        if (networks == null) return null;

        // SSIDs are compared with ordinal, case-sensitive equality, and each access point that
        // shares the SSID gets its own evaluation.
        List<WiFiNetwork> filteredNetworks = networks.Where(p => p.SSID == ssid).ToList();
        IList<WiFiNetworkEvaluation> result = new List<WiFiNetworkEvaluation>();
        foreach (WiFiNetwork filteredNetwork in filteredNetworks)
        {
            result.Add(EvaluateNetwork(filteredNetwork));
        }

        return (IReadOnlyList<WiFiNetworkEvaluation>)result;
    }

    /// <inheritdoc />
    public async Task<IReadOnlyList<WiFiNetworkEvaluation>?> EvaluateNetworks()
    {
        IReadOnlyList<global::BrareVan.LorbeRel.WifiSec.WiFiInterface> interfaces = GetInterfaces();
        IReadOnlyList<WiFiNetworkEvaluation> evaluations = new List<WiFiNetworkEvaluation>();
        foreach (global::BrareVan.LorbeRel.WifiSec.WiFiInterface interface_ in interfaces)
        {
            try
            {
                var evaulationNetworkOnInterface =
                    await EvaluateNetworkOnInterface(interface_.InterfaceId);

                // Errors from a single interface are already caught and logged inside
                // EvaluateNetworkOnInterface, which then returns null and is skipped here.
                if (evaulationNetworkOnInterface == null) continue;

                evaluations = evaluations.Concat(evaulationNetworkOnInterface).ToList();
            }
            catch (Win32Exception ex)
            {
                _logger.LogError(ex, "Unexpected exception while evaluating networks");
            }
        }

        return evaluations.Count == 0 ? null : evaluations;
    }

    /// <inheritdoc />
    public async Task<IReadOnlyList<WiFiNetworkEvaluation>?> EvaluateNetworksOnInterface(
        global::BrareVan.LorbeRel.WifiSec.WiFiInterface wiFiInterface)
    {
        return await EvaluateNetworkOnInterface(wiFiInterface.InterfaceId);
    }

    /// <inheritdoc />
    public async Task<IReadOnlyList<WiFiNetworkEvaluation>?> EvaluateNetworkOnInterface(Guid interfaceId)
    {
        // A Win32Exception is logged and leaves networks null, so a failing interface and a denied
        // one both return null.
        IReadOnlyList<WiFiNetwork>? networks = null;
        try
        {
            networks = await GetNetworksOnInterface(interfaceId);
        }
        catch (Win32Exception ex)
        {
            _logger.LogError(ex, "Unexpected exception while getting networks on interface");
        }

        if (networks == null) return null;

        IList<WiFiNetworkEvaluation> result = new List<WiFiNetworkEvaluation>();

        foreach (WiFiNetwork network in networks)
        {
            result.Add(EvaluateNetwork(network));
        }

        return (IReadOnlyList<WiFiNetworkEvaluation>)result;
    }

    /// <inheritdoc />
    public async Task<string?> QueryInterfaceSsidCurrentConnection(Guid interfaceId)
    {
        // The opcode asks for the interface's current connection attributes, and the SSID is taken
        // from their association attributes.
        WLAN_CONNECTION_ATTRIBUTES connection = await QueryInterface<WLAN_CONNECTION_ATTRIBUTES>(
            interfaceId, WLAN_INTF_OPCODE.wlan_intf_opcode_current_connection);

        DOT11_SSID ssidStruct = connection.wlanAssociationAttributes.dot11Ssid;
        return WlanPInvoke.SSIDToString(ssidStruct);
    }

    /// <inheritdoc />
    public async Task<(bool, string?)> TryQueryInterfaceSsidCurrentConnection(Guid interfaceId)
    {
        try
        {
            string? ssid = await QueryInterfaceSsidCurrentConnection(interfaceId);
            return (true, ssid);
        }
        catch (Exception)
        {
            // Any exception, not only Win32Exception, is reported as false with an empty string.
            return (false, string.Empty);
        }
    }

    /// <summary>
    /// T must match the layout of the structure the native call returns for the given opcode,
    /// because the result is read with PtrToStructure and the returned data size is discarded.
    /// </summary>
    private async Task<T> QueryInterface<T>(Guid interfaceId, WLAN_INTF_OPCODE opCode)
    {
        if (await _wiFiCapabilityFacade.CheckAccess()
            != WiFiCapabilityAccessStatus.Allowed)
            return default;

        // This query goes through the injected wrapper, while the other native calls use the
        // static WlanPInvoke methods directly.
        WlanPInvoke.ThrowIfError(WlanPInvokeWrapper.WlanQueryInterface(
            Handle, interfaceId, opCode, IntPtr.Zero, out _, out IntPtr resultOut, out WLAN_OPCODE_VALUE_TYPE _));
        try
        {
            // PtrToStructure copies the data into a managed value before the finally frees the
            // native buffer.
            return (T)Marshal.PtrToStructure(resultOut, typeof(T));
        }
        finally
        {
            WlanPInvoke.WlanFreeMemory(resultOut);
        }
    }

    private static bool IsAuthenticationSecure(WiFiAuthentication authentication)
    {
        // Only the WPA2 and WPA3 values listed here count as secure; every other authentication
        // value is treated as insecure.
        return
            authentication is WiFiAuthentication.Wpa2Psk or WiFiAuthentication.Wpa2 or WiFiAuthentication.Wpa3
                or WiFiAuthentication.Wpa3Sae or WiFiAuthentication.Wpa3Enterprise;
    }

    /// <summary>
    ///     Closes handle.
    /// </summary>
    protected void Close()
    {
        // The zero check makes repeated calls harmless, and resetting Handle keeps a closed handle
        // from being closed a second time.
        if (Handle != IntPtr.Zero)
        {
            WlanPInvoke.WlanCloseHandle(Handle, IntPtr.Zero);
            Handle = IntPtr.Zero;
        }
    }
}
