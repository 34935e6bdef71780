/*
 * Adds, checks and deletes Windows Filtering Platform filters, always through a Transaction from
 * BeginTransaction, which opens its own engine session and starts an engine transaction. Each
 * filter method reads the transaction's engine handle. The transaction commits on dispose only if
 * Success was called first, otherwise it aborts, and the session is closed either way. Direction
 * and IP version select one of four ALE layers, and protocols, rule strings and executables are
 * turned into one concatenated condition array. WFPException failures from adding a filter are
 * rethrown with a dictionary of the call's parameters attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.Liberation.Network.FirewallV2.Engine.Conditions;
using BrareVan.Liberation.Network.FirewallV2.Engine.SubLayers;
using BrareVan.Liberation.Network.Native;
using Vanara.PInvoke;
using Windows.Win32;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Firewall.WFP.Engine;

internal partial class FilteringEngine
{
    private readonly byte _filterBlockWeight;
    private readonly byte _filterPermitWeight;

    public FilteringEngine(
        byte filterBlockWeight,
        byte filterPermitWeight)
    {
        _filterBlockWeight = filterBlockWeight;
        _filterPermitWeight = filterPermitWeight;
    }

    /// <summary>
    /// Every call opens a separate engine session, and the Transaction built from it owns and
    /// closes it.
    /// </summary>
    private WfpEngineSession CreateEngine()
    {
        return WfpEngineSession.Open();
    }

    /// <summary>
    /// The provider is registered first and then every sublayer from GetAllSubLayers;
    /// UnregisterAtWfp runs the same steps in reverse order.
    /// </summary>
    public static void RegisterAtWfp(Transaction transaction)
    {
        var handle = transaction.EngineHandle;

        WfpRegistration.RegisterPersistentProvider(handle);
        RegisterPersistentSubLayers(transaction.EngineSession);
    }

    public static void UnregisterAtWfp(Transaction transaction)
    {
        var handle = transaction.EngineHandle;

        // This removes every key that GetRegisteredSubLayerKeys reports, which is not limited to
        // the list in GetAllSubLayers.
        UnregisterSubLayers(transaction.EngineSession);
        WfpRegistration.UnregisterProvider(handle);
    }

    /// <summary>
    /// Produces one remote "port not equal" condition per excluded port, followed by the remote
    /// conditions built from filterAddresses. For example, ports [53, 67] give two port conditions
    /// ahead of whatever the address strings produce.
    /// </summary>
    public WfpFilterCondition[] CreateIpFilterConditions(ushort[] excludePorts, string[] filterAddresses, bool isIpV6)
    {
        return excludePorts.Select(port => FilteringConditionMapping.CreateConditionPortNotEqual(true, port))
            .Concat(FilteringConditions.CreateConditionsPortOrSubnet(isIpV6, true, filterAddresses))
            .ToArray();
    }

    /// <summary>
    /// These protected helpers forward directly: single conditions go to FilteringConditionMapping,
    /// and sequences go to FilteringConditions.
    /// </summary>
    protected static WfpFilterCondition CreateConditionProtocol(byte protocol) =>
        FilteringConditionMapping.CreateConditionProtocol(protocol);

    protected static WfpFilterCondition CreateConditionPort(bool remote, ushort port) =>
        FilteringConditionMapping.CreateConditionPort(remote, port);

    protected static WfpFilterCondition CreateConditionPortNotEqual(bool remote, ushort port) =>
        FilteringConditionMapping.CreateConditionPortNotEqual(remote, port);

    protected static WfpFilterCondition CreateConditionAdapterLuid(ulong adapterLuid) =>
        FilteringConditionMapping.CreateConditionAdapterLuid(adapterLuid);

    protected static WfpFilterCondition CreateConditionSubnetV4(bool remote, uint address, uint mask) =>
        FilteringConditionMapping.CreateConditionSubnetV4(remote, address, mask);

    protected static WfpFilterCondition CreateConditionSubnetV6(bool remote, byte[] address, byte prefix) =>
        FilteringConditionMapping.CreateConditionSubnetV6(remote, address, prefix);

    protected static IEnumerable<WfpFilterCondition> CreateConditionsProtocol(byte[] values) =>
        FilteringConditions.CreateConditionsProtocol(values);

    protected static IEnumerable<WfpFilterCondition> CreateConditionsPortOrSubnet(bool v6, bool remote, string[] values) =>
        FilteringConditions.CreateConditionsPortOrSubnet(v6, remote, values);

    /// <summary>
    /// Wraps the single file name in a one-element array, so it takes the same path as
    /// CreateConditionsExecutable.
    /// </summary>
    internal static IEnumerable<WfpFilterCondition> CreateConditionsPerExecutable(string processFileName, bool addOriginalAppIdCondition) =>
        FilteringConditions.CreateConditionsExecutable([processFileName], addOriginalAppIdCondition);

    internal static IEnumerable<WfpFilterCondition> CreateConditionsExecutable(string[] processFileNames, bool addOriginalAppIdCondition) =>
        FilteringConditions.CreateConditionsExecutable(processFileNames, addOriginalAppIdCondition);

    protected static IEnumerable<WfpFilterCondition> CreateConditionsAdapterLuid(ulong[] adapterLuids) =>
        FilteringConditions.CreateConditionsAdapterLuid(adapterLuids);

    public static void DeleteFilter(
        Transaction transaction,
        Guid key)
    {
        WfpFilters.DeleteByKey(transaction.EngineHandle, key);
    }

    public static bool FilterExists(
        Transaction transaction,
        Guid key)
    {
        return WfpFilters.Exists(transaction.EngineHandle, key);
    }

    public static void ClearNonPersistentFilters(
        Transaction transaction)
    {
        // Filters that are boot-time or persistent are skipped, and every other filter that
        // GetRegisteredFilters yields is deleted by its key.
        foreach (var filter in WfpFilters.GetRegisteredFilters(transaction.EngineHandle))
        {
            if (filter.IsBootTime)
            {
                continue;
            }

            if (filter.IsPersistent)
            {
                continue;
            }

            DeleteFilter(transaction, filter.FilterKey);
        }
    }

    /// <summary>
    /// This is the complement of ClearNonPersistentFilters: here only boot-time or persistent
    /// filters are deleted, so running both clears everything GetRegisteredFilters yields.
    /// </summary>
    public static void ClearPersistentAndBootTimeFilters(
        Transaction transaction)
    {
        foreach (var filter in WfpFilters.GetRegisteredFilters(transaction.EngineHandle))
        {
            if (filter.IsBootTime || filter.IsPersistent)
            {
                DeleteFilter(transaction, filter.FilterKey);
            }
        }
    }

    /// <summary>
    /// When both arrays are passed by position, C# prefers this overload because it needs no
    /// default arguments. The effect equals the longer overload with local and remote rules left
    /// null.
    /// </summary>
    public void AddFilterInV4(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[] protocols,
        string[] processExecutables)
    {
        AddFilter(transaction, ruleId, flags, permit, output: false, isIpV6: false, protocols: protocols, processExecutables: processExecutables);
    }

    public void AddFilterInV4(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[]? protocols = null,
        string[]? localRules = null,
        string[]? remoteRules = null,
        string[]? processExecutables = null)
    {
        AddFilter(transaction, ruleId, flags, permit, output: false, isIpV6: false, protocols: protocols, localRules: localRules, remoteRules: remoteRules, processExecutables: processExecutables);
    }

    /// <summary>
    /// Identical to AddFilterInV4 except that it passes keepExisting: true to InternalAddFilter.
    /// </summary>
    public void EnsureFilterInV4(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[]? protocols = null,
        string[]? localRules = null,
        string[]? remoteRules = null,
        string[]? processExecutables = null)
    {
        AddFilter(transaction, ruleId, flags, permit, output: false, isIpV6: false, protocols: protocols, localRules: localRules, remoteRules: remoteRules, processExecutables: processExecutables, keepExisting: true);
    }

    public void AddFilterInV6(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[] protocols,
        string[] processExecutables)
    {
        AddFilter(transaction, ruleId, flags, permit, output: false, isIpV6: true, protocols: protocols, processExecutables: processExecutables);
    }

    public void AddFilterInV6(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[]? protocols = null,
        string[]? localRules = null,
        string[]? remoteRules = null,
        string[]? processExecutables = null)
    {
        AddFilter(transaction, ruleId, flags, permit, output: false, isIpV6: true, protocols: protocols, localRules: localRules, remoteRules: remoteRules, processExecutables: processExecutables);
    }

    public void AddFilterOutV4(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[] protocols,
        string[] processExecutables)
    {
        AddFilter(transaction, ruleId, flags, permit, output: true, isIpV6: false, protocols: protocols, processExecutables: processExecutables);
    }

    public void AddFilterOutV4(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[]? protocols = null,
        string[]? localRules = null,
        string[]? remoteRules = null,
        string[]? processExecutables = null)
    {
        AddFilter(transaction, ruleId, flags, permit, output: true, isIpV6: false, protocols: protocols, localRules: localRules, remoteRules: remoteRules, processExecutables: processExecutables);
    }

    public void AddFilterOutV6(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[] protocols,
        string[] processExecutables)
    {
        AddFilter(transaction, ruleId, flags, permit, output: true, isIpV6: true, protocols: protocols, processExecutables: processExecutables);
    }

    public void AddFilterOutV6(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[]? protocols = null,
        string[]? localRules = null,
        string[]? remoteRules = null,
        string[]? processExecutables = null)
    {
        AddFilter(transaction, ruleId, flags, permit, output: true, isIpV6: true, protocols: protocols, localRules: localRules, remoteRules: remoteRules, processExecutables: processExecutables);
    }

    /// <summary>
    /// Central builder for the direction- and version-specific wrappers. For example, permit false,
    /// output true and isIpV6 false give FWP_ACTION_BLOCK on ALE_AUTH_CONNECT_V4. Conditions are
    /// concatenated in a fixed order: protocols, local rules (remote false), remote rules (remote
    /// true), then executables.
    /// </summary>
    public void AddFilter(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        bool output,
        bool isIpV6,
        byte[]? protocols = null,
        string[]? localRules = null,
        string[]? remoteRules = null,
        string[]? processExecutables = null,
        bool keepExisting = false)
    {
        var action = permit == true ? FWP_ACTION_TYPE.FWP_ACTION_PERMIT : FWP_ACTION_TYPE.FWP_ACTION_BLOCK;
        var layer = GetLayerGuid(output, isIpV6);

        // Whether the executable conditions include the original-app-id condition depends on
        // LayerGuids.SupportsOriginalAppId for the chosen layer. The array is built outside the
        // try, so errors raised while building it propagate without the parameter dump.
        var conditions = CreateConditionsProtocol(protocols)
            .Concat(CreateConditionsPortOrSubnet(isIpV6, false, localRules))
            .Concat(CreateConditionsPortOrSubnet(isIpV6, true, remoteRules))
            .Concat(CreateConditionsExecutable(processExecutables, LayerGuids.SupportsOriginalAppId(layer)))
            .ToArray();

        try
        {
            InternalAddFilter(transaction.EngineHandle, ruleId, flags, action: action, layerKey: layer, conditions: conditions, keepExisting: keepExisting);
        }
        catch (WFPException exception)
        {
            // Null arrays become empty ones so the dump never holds null values; the bare throw
            // keeps the original stack trace.
            exception.AdditionalContent = DumpParameters(ruleId, flags, permit, output, isIpV6, protocols ?? [], localRules ?? [], remoteRules ?? [], processExecutables ?? []);
            throw;
        }
    }

    /// <summary>
    /// The caller supplies action, layer and conditions directly, so no layer lookup or condition
    /// building happens here. A failure gets only the short dump with rule id, flags and a fixed
    /// permit entry.
    /// </summary>
    public void AddFilter(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        FWP_ACTION_TYPE actionType,
        Guid layerKey,
        WfpFilterCondition[] conditions)
    {
        try
        {
            InternalAddFilter(transaction.EngineHandle, ruleId, flags, actionType, layerKey: layerKey, conditions: conditions, keepExisting: false);
        }
        catch (WFPException exception)
        {
            exception.AdditionalContent = DumpParameters(ruleId, flags, permit: true);
            throw;
        }
    }

    /// <summary>
    /// Permits traffic on the layer chosen by direction and version using a single loopback
    /// condition.
    /// </summary>
    public void AddLoopbackPermitFilter(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool output,
        bool isIpV6)
    {
        var layer = GetLayerGuid(output, isIpV6);
        WfpFilterCondition[] conditions = [FilteringConditionMapping.CreateLoopbackCondition()];

        try
        {
            InternalAddFilter(transaction.EngineHandle, ruleId, flags, action: FWP_ACTION_TYPE.FWP_ACTION_PERMIT, layerKey: layer, conditions: conditions, keepExisting: false);
        }
        catch (WFPException exception)
        {
            exception.AdditionalContent = DumpParameters(ruleId, flags, true, output, isIpV6);
            throw;
        }
    }

    /// <summary>
    /// Permits traffic on the chosen layer using one condition set built from the given adapter
    /// LUIDs.
    /// </summary>
    public void AddAdapterLuidPermitFilter(
        Transaction transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool output,
        bool isIpV6,
        ulong[] adapterLuids)
    {
        var layer = GetLayerGuid(output, isIpV6);
        var conditions = CreateConditionsAdapterLuid(adapterLuids).ToArray();

        try
        {
            InternalAddFilter(transaction.EngineHandle, ruleId, flags, action: FWP_ACTION_TYPE.FWP_ACTION_PERMIT, layerKey: layer, conditions: conditions, keepExisting: false);
        }
        catch (WFPException exception)
        {
            exception.AdditionalContent = DumpParameters(ruleId, flags, true, output, isIpV6);
            throw;
        }
    }

    /// <summary>
    /// Inbound maps to ALE_AUTH_RECV_ACCEPT and outbound to ALE_AUTH_CONNECT, each in V4 or V6. For
    /// example, output false and isIpV6 true give FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6.
    /// </summary>
    protected static Guid GetLayerGuid(bool output, bool isIpV6)
    {
        if (output == false)
        {
            if (isIpV6 == false)
            {
                return WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4;
            }
            return WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6;
        }
        if (isIpV6 == false)
        {
            return WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V4;
        }
        return WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V6;
    }

    /// <summary>
    /// The three overloads build on each other: the base one sets ruleId, flags and permit, the
    /// next adds output and v6, and the largest adds the four arrays.
    /// </summary>
    protected static Dictionary<string, object> DumpParameters(
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit)
    {
        return new Dictionary<string, object>
        {
            ["ruleId"] = ruleId,
            ["flags"] = flags,
            ["permit"] = permit,
        };
    }

    protected static Dictionary<string, object> DumpParameters(
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        bool output,
        bool isIpV6)
    {
        var dict = DumpParameters(ruleId, flags, permit);
        dict["output"] = output;
        dict["v6"] = isIpV6;
        return dict;
    }

    protected static Dictionary<string, object> DumpParameters(
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        bool output,
        bool isIpV6,
        byte[] protocols,
        string[] localRules,
        string[] remoteRules,
        string[] processExecutables)
    {
        var dict = DumpParameters(ruleId, flags, permit, output, isIpV6);
        dict["protocols"] = protocols;
        dict["localRules"] = localRules;
        dict["remoteRules"] = remoteRules;
        dict["processExecutables"] = processExecutables;
        return dict;
    }

    /// <summary>
    /// Performs only the provider step of RegisterAtWfp, without registering any sublayers.
    /// </summary>
    public void RegisterPersistentProvider(Transaction transaction)
    {
        var handle = transaction.EngineHandle;

        WfpRegistration.RegisterPersistentProvider(handle);
    }

    public void UnregisterProvider(Transaction transaction)
    {
        var handle = transaction.EngineHandle;

        WfpRegistration.UnregisterProvider(handle);
    }

    private static void UnregisterSubLayers(WfpEngineSession engineSession)
    {
        var handle = engineSession.NativeHandle;

        foreach (var key in WfpRegistration.GetRegisteredSubLayerKeys(handle))
        {
            WfpRegistration.UnregisterSubLayer(handle, key);
        }
    }

    /// <summary>
    /// Each of the fourteen keys is registered as a persistent sublayer through the same engine
    /// handle.
    /// </summary>
    private static void RegisterPersistentSubLayers(WfpEngineSession engineSession)
    {
        foreach (var layer in GetAllSubLayers())
        {
            WfpRegistration.RegisterPersistentSubLayer(engineSession.NativeHandle, layer);
        }
    }

    /// <summary>
    /// Fourteen sublayer keys, one for each layer handled by GetSubLayerFromLayer: four ALE auth,
    /// two datagram data, four transport and four transport discard.
    /// </summary>
    private static Guid[] GetAllSubLayers()
    {
        return new Guid[]
        {
            WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_CONNECT_V4,
            WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_CONNECT_V6,
            WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_RECV_ACCEPT_V4,
            WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_RECV_ACCEPT_V6,
            WfpConstantIdentifiers.SublayerRegistration.DATAGRAM_DATA_V4,
            WfpConstantIdentifiers.SublayerRegistration.DATAGRAM_DATA_V6,
            WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V4,
            WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V6,
            WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V4,
            WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V6,
            WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V4_DISCARD,
            WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V6_DISCARD,
            WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V4_DISCARD,
            WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V6_DISCARD,
        };
    }

    /// <summary>
    /// Maps each of the fourteen known layer GUIDs to its registered sublayer key, and throws
    /// WFPException for any other layer.
    /// </summary>
    private static Guid GetSubLayerFromLayer(Guid layerKey)
    {
        Guid subLayerKey;

        if (layerKey == WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V4)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_CONNECT_V4;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V6)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_CONNECT_V6;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_RECV_ACCEPT_V4;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_RECV_ACCEPT_V6;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_DATAGRAM_DATA_V4)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.DATAGRAM_DATA_V4;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_DATAGRAM_DATA_V6)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.DATAGRAM_DATA_V6;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_INBOUND_TRANSPORT_V4)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V4;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_INBOUND_TRANSPORT_V6)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V6;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_OUTBOUND_TRANSPORT_V4)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V4;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_OUTBOUND_TRANSPORT_V6)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V6;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_INBOUND_TRANSPORT_V4_DISCARD)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V4_DISCARD;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_INBOUND_TRANSPORT_V6_DISCARD)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V6_DISCARD;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_OUTBOUND_TRANSPORT_V4_DISCARD)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V4_DISCARD;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_OUTBOUND_TRANSPORT_V6_DISCARD)
        {
            subLayerKey = WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V6_DISCARD;
        }
        else
        {
            throw new WFPException($"Sublayer not found for {layerKey}");
        }

        return subLayerKey;
    }

    /// <summary>
    /// The Transaction constructor starts the engine transaction, so the returned object is already
    /// inside one.
    /// </summary>
    public Transaction BeginTransaction() => new(CreateEngine());

    /// <summary>
    /// Owns its engine session. Use it in a using block and call Success before disposal to commit,
    /// otherwise the work is aborted.
    /// </summary>
    public class Transaction : IDisposable
    {
        private bool _transactionCreated;
        private bool _transactionSuccessful;

        internal WfpEngineSession EngineSession { get; }
        internal FwpmEngineClose0SafeHandle EngineHandle => EngineSession.NativeHandle;

        internal Transaction(WfpEngineSession engineSession)
        {
            EngineSession = engineSession;

            // If starting the transaction throws, the session is closed here because the caller
            // never receives an object to dispose.
            try
            {
                EngineSession.BeginTransaction();
                _transactionCreated = true;
            }
            catch
            {
                EngineSession.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The finalizer passes disposing false through to the commit or abort call.
        /// </summary>
        ~Transaction()
        {
            Dispose(disposing: false);
        }

        public void Success()
        {
            _transactionSuccessful = true;
        }

        /// <summary>
        /// Suppressing finalization before disposing means the finalizer will not run later, even
        /// if the commit or abort throws.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);

            Dispose(disposing: true);
        }

        /// <summary>
        /// The finally block closes the session even when commit or abort throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                FinalizeTransaction(disposing);
            }
            finally
            {
                EngineSession.Dispose();
            }
        }

        private void FinalizeTransaction(bool disposing)
        {
            // Should finalize transaction if and only if it was created.
            if (!_transactionCreated)
            {
                return;
            }

            // Should commit transaction if it finished successfully. Otherwise should abort.
            if (_transactionSuccessful)
            {
                EngineSession.CommitTransaction(disposing);
            }
            else
            {
                EngineSession.AbortTransaction(disposing);
            }

            // Clearing the flag makes a repeated Dispose skip commit and abort.
            _transactionCreated = false;
        }
    }
}
