/*
 * Drives the Windows Filtering Platform through one FilteringEngine built with block weight 0 and
 * permit weight 1. It hands that same engine to three helpers that own the roaming, meshnet and
 * Melranex drop, and UDP port rules. Initialize must run first: it clears non-persistent filters
 * and registers the provider objects in one transaction. If the platform reports a lifetime
 * mismatch, it unregisters everything and retries once. The IFirewall members then forward to the
 * helpers. Disposal, even from the finalizer, clears non-persistent filters through a fresh engine
 * and ignores any error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BrareVan.Liberation.Network.Firewall.WFP.Engine;
using BrareVan.Liberation.Network.Firewall.WfpComponents;

namespace BrareVan.Liberation.Network.Firewall;

/// <summary>
/// Provider name, GUID keys and filter weights for the WFP objects. Each GUID property builds a new
/// Guid on every read, but always from the same literal, so every read yields an equal key.
/// </summary>
public static class WfpConstantIdentifiers
{
    public const string ProviderName = "LorbeRel";

    public static Guid ProviderKey => new Guid("0732D41C-0679-4EF1-829C-D0FC4FE2AFA1");

    /// <summary>
    /// One sublayer key for each layer and IP version. The _DISCARD entries are separate keys
    /// beside the plain inbound and outbound transport ones.
    /// </summary>
    public static class SublayerRegistration
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new Guid("92C759E5-03BA-41AD-A599-68AF2C1A17E5");
        public static Guid ALE_AUTH_CONNECT_V6 => new Guid("243C65C8-4D09-41CB-BCFB-8AB58E84A358");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new Guid("E29ADFA5-E320-4FC0-A202-001FC6E60F9C");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new Guid("5760E3D4-8A31-45C1-B89E-B34436BD8620");
        public static Guid DATAGRAM_DATA_V4 => new Guid("436CDEEE-5491-4A2D-A91D-29272D7CEE3D");
        public static Guid DATAGRAM_DATA_V6 => new Guid("5871256E-60B9-4AF5-B92C-718299E8F647");
        public static Guid INBOUND_TRANSPORT_V4 => new Guid("1730F20F-0A50-4E07-88E2-AECB385D3ABA");
        public static Guid INBOUND_TRANSPORT_V6 => new Guid("1A1000F4-22A7-4A1A-B883-1EFFD46CB9EB");
        public static Guid OUTBOUND_TRANSPORT_V4 => new Guid("49C11BC6-AA01-49E0-A036-5605AE9681F7");
        public static Guid OUTBOUND_TRANSPORT_V6 => new Guid("37985FBB-DD02-48C9-86AB-AFD3B0B7F23F");
        public static Guid INBOUND_TRANSPORT_V4_DISCARD => new Guid("D6353C7F-1301-4B47-BA89-D9BEC4616242");
        public static Guid INBOUND_TRANSPORT_V6_DISCARD => new Guid("537DDCCB-C437-4813-88C8-C10ED93AD65A");
        public static Guid OUTBOUND_TRANSPORT_V4_DISCARD => new Guid("B1219ABA-0305-442B-B49E-C4D3AFCAF8A9");
        public static Guid OUTBOUND_TRANSPORT_V6_DISCARD => new Guid("2369CB3E-0F8A-4A7C-AF32-DCFC71A671B9");
    }

    public static class Meshnet
    {
        public static class DefaultBlock
        {
            public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new Guid("23F8CCF4-6DA4-4915-BA8E-C2396AD235A1");
        }
    }

    public static class KillSwitch
    {
        /// <summary>
        /// In both weight pairs permit sits one above block, and WFP evaluates higher weights
        /// first, so a permit filter is considered before a block filter of the same pair.
        /// </summary>
        public const byte FilterBlockWeight = 1;
        public const byte FilterPermitWeight = 2;
    }

    public static class WfpFirewall
    {
        /// <summary>
        /// These are the weights the WfpFirewall engine is built with, both in the constructor and
        /// in Dispose; they sit one below the KillSwitch pair (0/1 against 1/2).
        /// </summary>
        public const byte FilterBlockWeight = 0;
        public const byte FilterPermitWeight = 1;
    }
}

public class WfpFirewall : IFirewall
{
    /// <summary>
    /// Built once in the constructor and shared by all three helpers, so every rule they add goes
    /// through this one engine instance.
    /// </summary>
    private readonly FilteringEngine _wfpEngine;

    private readonly WireGuardRoamingPrevention _wireGuardRoamingPrevention;
    private readonly MeshnetAndMelranexDropConfigurator _meshnetAndMelranexDropConfigurator;
    private readonly UdpPortConfigurator _udpPortConfigurator;

    /// <summary>
    /// Set in the finally block of Dispose, so cleanup runs at most once, even when it threw.
    /// </summary>
    private bool _disposed;

    public WfpFirewall()
    {
        _wfpEngine = new FilteringEngine(
            WfpConstantIdentifiers.WfpFirewall.FilterBlockWeight,
            WfpConstantIdentifiers.WfpFirewall.FilterPermitWeight);

        _wireGuardRoamingPrevention = new WireGuardRoamingPrevention(_wfpEngine);
        _meshnetAndMelranexDropConfigurator = new MeshnetAndMelranexDropConfigurator(_wfpEngine);
        _udpPortConfigurator = new UdpPortConfigurator(_wfpEngine);
    }

    ~WfpFirewall()
    {
        Dispose(false);
    }

    public void Initialize()
    {
        try
        {
            InitializeWfp();
        }
        catch (WFP.WFPException exception) when (exception.Status == (uint)Windows.Win32.Foundation.HRESULT.FWP_E_LIFETIME_MISMATCH)
        {
            // Constants of objects might have changed between two driver versions. In such case we want to remove old
            // objects and add new objects with constants that match the newly installed version.

            UnregisterFromWfp();
            // The retry happens only once. A second failure, or a first failure with any other
            // status, reaches the caller.
            InitializeWfp();
        }
    }

    private void InitializeWfp()
    {
        // Both steps share one transaction. Success is reached only if neither step throws, and
        // the using declaration disposes the transaction on exit either way.
        using var transaction = _wfpEngine.BeginTransaction();
        // Clearing before registering drops non-persistent filters still present from an earlier
        // run.
        FilteringEngine.ClearNonPersistentFilters(transaction);
        FilteringEngine.RegisterAtWfp(transaction);
        transaction.Success();
    }

    private void UnregisterFromWfp()
    {
        using var transaction = _wfpEngine.BeginTransaction();
        FilteringEngine.ClearNonPersistentFilters(transaction);
        // Unlike InitializeWfp, this also clears persistent and boot-time filters, ahead of
        // UnregisterAtWfp in the same transaction.
        FilteringEngine.ClearPersistentAndBootTimeFilters(transaction);
        FilteringEngine.UnregisterAtWfp(transaction);
        transaction.Success();
    }

    #region IFirewall

    /// <summary>
    /// Each IFirewall member below forwards unchanged to the helper that owns that rule set.
    /// </summary>
    public void EnableFirewallUdpPortsForSpecificExecutable(
        string processImageFileName,
        string ruleName,
        string groupName)
    {
        _udpPortConfigurator.EnableFirewallUdpPortsForSpecificExecutable(processImageFileName, ruleName, groupName);
    }

    public void DeleteFirewallUdpPortsForSpecificExecutable(
        string ruleName)
    {
        _udpPortConfigurator.DeleteFirewallUdpPortsForSpecificExecutable(ruleName);
    }

    public void PreventWireGuardServerRoaming(
        string processImageFileName,
        string ruleName,
        string groupName,
        IPEndPoint desiredServer,
        IEnumerable<IPEndPoint> blockServers)
    {
        _wireGuardRoamingPrevention.Enable(
            processImageFileName,
            ruleName,
            desiredServer,
            blockServers);
    }

    public void DeleteWireGuardServerRoaming()
    {
        _wireGuardRoamingPrevention.Disable();
    }

    public bool IsMelranexDropListenerBlocked(string melranexDropListenerProcessImageFileName, string groupName)
    {
        return false;
    }

    public uint RemoveMelranexDropListenerBlock(string melranexDropListenerProcessImageFileName, string groupName)
    {
        return 0;
    }

    public void SetMelranexDropListenerProcess(string melranexDropListenerProcessImageFileName)
    {
        _meshnetAndMelranexDropConfigurator.SetMelranexDropListenerProcess(melranexDropListenerProcessImageFileName);
    }

    public void AllowMelranexDropListener(string passMelranexDropListenerRuleName, string groupName)
    {
        _meshnetAndMelranexDropConfigurator.AllowMelranexDropListener(passMelranexDropListenerRuleName, groupName);
    }

    public void CloseMelranexDropListener()
    {
        _meshnetAndMelranexDropConfigurator.CloseMelranexDropListener();
    }

    public void AllowMeshnetRemoteAccess(
        string blockMeshnetRuleName,
        string passRemoteAccessRuleName,
        string groupName,
        IEnumerable<IPAddress> remoteAccessPeers)
    {
        _meshnetAndMelranexDropConfigurator.AllowMeshnetRemoteAccess(
            blockMeshnetRuleName,
            passRemoteAccessRuleName,
            groupName,
            remoteAccessPeers);
    }

    public void CloseMeshnetRemoteAccess()
    {
        _meshnetAndMelranexDropConfigurator.CloseMeshnetRemoteAccess();
    }

    public void AllowMeshnetMelranexDrop(
        string blockMeshnetRuleName,
        string passMelranexDropPeersRuleName,
        string groupName,
        IEnumerable<IPAddress> melranexDropPeers)
    {
        _meshnetAndMelranexDropConfigurator.AllowMeshnetMelranexDrop(
            blockMeshnetRuleName,
            passMelranexDropPeersRuleName,
            groupName,
            melranexDropPeers);
    }

    public void CloseMeshnetMelranexDrop()
    {
        _meshnetAndMelranexDropConfigurator.CloseMeshnetMelranexDrop();
    }

    public void RemoveAllMeshnetAndMelranexDropRules()
    {
        _meshnetAndMelranexDropConfigurator.RemoveAllMeshnetAndMelranexDropRules();
    }

    #endregion

    public void Dispose()
    {
        Dispose(true);
        // Suppressing finalization stops the finalizer from repeating the cleanup after an
        // explicit Dispose.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The same cleanup runs whether disposing is true or false.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        // This is an intentional violation of the Dispose pattern.
        // These actions need to happen even if called from the finaliser.
        try
        {
            // A new engine is built instead of using _wfpEngine. On the finalizer path the runtime
            // does not guarantee finalization order, so a field object may already have been
            // finalized.
            var wfpEngine = new FilteringEngine(
                WfpConstantIdentifiers.WfpFirewall.FilterBlockWeight,
                WfpConstantIdentifiers.WfpFirewall.FilterPermitWeight);
            using var transaction = wfpEngine.BeginTransaction();
            // Only non-persistent filters are cleared here; persistent and boot-time filters stay
            // in place.
            FilteringEngine.ClearNonPersistentFilters(transaction);
            transaction.Success();
        }
        catch (Exception)
        {
            // Trying to cleanup something that might have already been
            // done by the installer. Ignore any potential error.
        }
        finally
        {
            _disposed = true;
        }
    }
}
