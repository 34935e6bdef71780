/*
 * Drives a Windows Filtering Platform kill switch: each public operation runs one engine
 * transaction through EngineOptions.RunTransaction, with a rule chain or a registration helper as
 * the body. Interface names are turned into LUIDs before a transaction starts, and the name-based
 * persistent overload delegates to the LUID one. Initialize registers with the engine and retries
 * once, after unregistering, when registration reports a lifetime mismatch. Disposal, whether
 * explicit or by finalizer, runs FilterRemoval.ClearNonPersistentFilters in one more transaction
 * and ignores any failure.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Components;
using BrareVan.Liberation.Network.FirewallV2.Engine;
using BrareVan.Liberation.Network.FirewallV2.Engine.Filter;
using BrareVan.Liberation.Network.FirewallV2.Extensions;
using BrareVan.Liberation.Network.FirewallV2.Interfaces;
using BrareVan.Liberation.Network.FirewallV2.Models;
using BrareVan.Liberation.Network.FirewallV2.NativeWrappers.Wrappers;
using BrareVan.Liberation.Network.FirewallV2.Transaction;
using System;
using System.Net;
using System.Net.Sockets;
using Windows.Win32.Foundation;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.FirewallV2;

internal sealed class WfpLeakBlockAndKillSwitch : IWfpLeakBlockAndKillSwitch, IDisposable
{
    private readonly ILogger<WfpLeakBlockAndKillSwitch> _logger;

    /// <summary>
    /// Set once cleanup has been attempted, so a second Dispose, or the finalizer after a Dispose
    /// that did not suppress it, does nothing.
    /// </summary>
    private bool _disposed;

    public WfpLeakBlockAndKillSwitch(ILogger<WfpLeakBlockAndKillSwitch> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// A new value is built on each access. Through GetWeight, permit filters get weight 2 and
    /// every other action gets weight 1.
    /// </summary>
    private static FilterEngineOptions EngineOptions => new(BlockWeight: 0x1, PermitWeight: 0x2);

    /// <summary>
    /// The finalizer also runs the cleanup transaction, because Dispose(bool) does not look at its
    /// argument.
    /// </summary>
    ~WfpLeakBlockAndKillSwitch()
    {
        Dispose(false);
    }

    public void Initialize()
    {
        try
        {
            InitializeWfp();
        }
        catch (WFPException ex) when (ex.Status is (uint)HRESULT.FWP_E_LIFETIME_MISMATCH)
        {
            Unregister();
            InitializeWfp();
        }
    }

    public void Apply(WfpRuleDefinition ruleDefinition,
        string[] whitelistedAppsExecutables,
        string[] whitelistedInterfacesInfo,
        IPAddress[] whitelistedIps,
        bool allowIncomingConnections)
    {
        _logger.LogInformation(
            "Applying WFP rule with network interfaces: ruleDefinition={ruleDefinition}, Whitelisted Apps Count={whitelistedAppsExecutables}, whitelistedInterfacesInfo={whitelistedInterfacesInfo}, whitelistedIps={whitelistedIps}, allowIncomingConnections={allowIncomingConnections}",
            ruleDefinition,
            whitelistedAppsExecutables,
            whitelistedInterfacesInfo.Length,
            whitelistedIps,
            allowIncomingConnections);

        // Names are resolved to LUIDs before the transaction, so the transaction body works only
        // with numeric IDs, like the LUID overload.
        var whitelistedInterfaceLuids = whitelistedInterfacesInfo.GetInterfaceLuidsFromNames();

        // The whole transient chain runs as the body of a single RunTransaction call with the flag
        // true.
        EngineOptions.RunTransaction(transaction =>
        {
            transaction.EnableTransient(ruleDefinition,
                whitelistedAppsExecutables,
                whitelistedInterfaceLuids,
                whitelistedIps,
                allowIncomingConnections);
        }, true);
    }

    public void Apply(WfpRuleDefinition ruleDefinition,
        string[] whitelistedAppsExecutables,
        ulong[] whitelistedInterfaceLuids,
        IPAddress[] whitelistedIps,
        bool allowIncomingConnections)
    {
        _logger.LogInformation(
            "Applying WFP rule with network interface ids: ruleDefinition={ruleDefinition}, Whitelisted Apps Count={whitelistedAppsExecutables}, whitelistedInterfacesInfo={whitelistedInterfacesInfo}, whitelistedIps={whitelistedIps}, allowIncomingConnections={allowIncomingConnections}",
            ruleDefinition,
            whitelistedAppsExecutables,
            whitelistedInterfaceLuids.Length,
            whitelistedIps,
            allowIncomingConnections);

        EngineOptions.RunTransaction(transaction =>
        {
            transaction.EnableTransient(ruleDefinition,
                whitelistedAppsExecutables,
                whitelistedInterfaceLuids,
                whitelistedIps,
                allowIncomingConnections);
        }, true);
    }

    /// <summary>
    /// After logging, resolves names to LUIDs and hands off to the LUID overload, which logs again
    /// and runs the transaction.
    /// </summary>
    public void ApplyPersistent(WfpRuleDefinition ruleDefinition,
        string[] whitelistedAppsExecutables,
        string[] whitelistedInterfacesInfo,
        IPAddress[] whitelistedIps,
        bool allowIncomingConnections)
    {
        _logger.LogInformation(
            "Applying Persistent WFP rule with network interfaces: ruleDefinition={ruleDefinition}, Whitelisted Apps Count={whitelistedAppsExecutables}, whitelistedInterfacesInfo={whitelistedInterfacesInfo}, whitelistedIps={whitelistedIps}, allowIncomingConnections={allowIncomingConnections}",
            ruleDefinition,
            whitelistedAppsExecutables.Length,
            whitelistedInterfacesInfo,
            whitelistedIps,
            allowIncomingConnections);

        var whitelistedInterfaceLuids = whitelistedInterfacesInfo.GetInterfaceLuidsFromNames();

        ApplyPersistent(
            ruleDefinition,
            whitelistedAppsExecutables,
            whitelistedInterfaceLuids,
            whitelistedIps,
            allowIncomingConnections);
    }

    public void ApplyPersistent(WfpRuleDefinition ruleDefinition,
        string[] whitelistedAppsExecutables,
        ulong[] whitelistedInterfaceLuids,
        IPAddress[] whitelistedIps,
        bool allowIncomingConnections)
    {
        _logger.LogInformation(
            "Applying Persistent WFP rule with network interface ids: ruleDefinition={ruleDefinition}, Whitelisted Apps Count={whitelistedAppsExecutables}, whitelistedInterfacesInfo={whitelistedInterfacesInfo}, whitelistedIps={whitelistedIps}, allowIncomingConnections={allowIncomingConnections}",
            ruleDefinition,
            whitelistedAppsExecutables,
            whitelistedInterfaceLuids.Length,
            whitelistedIps,
            allowIncomingConnections);

        // Same shape as the transient Apply, but the body is the persistent rule chain.
        EngineOptions.RunTransaction(transaction =>
        {
            transaction.EnablePersistentTransactionRules(
                ruleDefinition,
                whitelistedAppsExecutables,
                whitelistedInterfaceLuids,
                whitelistedIps,
                allowIncomingConnections);
        }, true);
    }

    /// <summary>
    /// The body is empty, so any effect of this call comes from RunTransaction itself under the
    /// true flag that the apply paths also pass.
    /// </summary>
    public void Disable()
    {
        EngineOptions.RunTransaction(_ =>
        {
            // noop
        }, true);
    }

    public void Unregister()
    {
        // The registration helper is passed directly as the transaction body, with the flag set to
        // true.
        EngineOptions.RunTransaction(WfpEngineRegistration.UnregisterAtWfp, true);
    }

    private void InitializeWfp()
    {
        // Registration runs with the flag false, unlike the apply, disable and unregister paths.
        EngineOptions.RunTransaction(WfpEngineRegistration.RegisterAtWfp, false);
    }

    /// <summary>
    /// Catches every exception so that neither Dispose nor the finalizer can throw from this step.
    /// </summary>
    private static void CleanUpNonPersistentRulesOnDispose()
    {
        try
        {
            EngineOptions.RunTransaction(t => FilterRemoval.ClearNonPersistentFilters(t), false);
        }
        catch (Exception)
        {
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Cleanup is attempted at most once; the finally block marks the object disposed even if the
    /// cleanup call throws.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        try
        {
            CleanUpNonPersistentRulesOnDispose();
        }
        finally
        {
            _disposed = true;
        }
    }
}
