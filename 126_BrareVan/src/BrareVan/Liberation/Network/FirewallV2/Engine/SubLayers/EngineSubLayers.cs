/*
 * Registers a fixed set of fourteen sublayer keys and unregisters whatever sublayer keys the
 * engine reports. It also maps a filtering layer key to the sublayer key that filters for that
 * layer use. Every call runs through the handle of the given EngineTransaction. Nothing is applied
 * until that transaction commits, and an abort drops every add or delete made here.
 */
using System;
using BrareVan.Liberation.Network.Firewall;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Models;
using BrareVan.Liberation.Network.Native;

namespace BrareVan.Liberation.Network.FirewallV2.Engine.SubLayers;

/// <summary>
/// Defines a collection of methods for filtering sub layers.
/// </summary>
internal static class EngineSubLayers
{
    /// <summary>
    /// Deletes each key that GetRegisteredSubLayerKeys returns for this engine, not the fixed list
    /// below. When that array is empty, nothing is deleted.
    /// </summary>
    internal static void UnregisterSubLayers(EngineTransaction transaction)
    {
        // The keys are read into an array before any deletion starts, so the loop walks a fixed
        // snapshot rather than a changing enumeration.
        Guid[] enumerateSubLayerKeys = WfpRegistration.GetRegisteredSubLayerKeys(transaction.EngineHandle);

        // Delete sub layers
        foreach (var subLayerKey in enumerateSubLayerKeys)
        {
            WfpRegistration.UnregisterSubLayer(transaction.EngineHandle, subLayerKey);
        }
    }

    /// <summary>
    /// Registers every key from GetAllSubLayers in array order, one call per key, all within the
    /// same transaction.
    /// </summary>
    internal static void RegisterPersistentSubLayers(EngineTransaction transaction)
    {
        var sublayerKeys = GetAllSubLayers();

        foreach (var subLayerKey in sublayerKeys)
        {
            WfpRegistration.RegisterPersistentSubLayer(transaction.EngineHandle, subLayerKey);
        }
    }

    /// <summary>
    /// Fourteen keys: a V4 and a V6 entry for each of seven layer families. These are exactly the
    /// keys GetSubLayerFromLayer can return. Keep the two in step, so that every sublayer the
    /// mapping hands out is one this list registers.
    /// </summary>
    private static Guid[] GetAllSubLayers()
    {
        return new[]
        {
            WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_CONNECT_V4, WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_CONNECT_V6,
            WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_RECV_ACCEPT_V4, WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_RECV_ACCEPT_V6,
            WfpConstantIdentifiers.SublayerRegistration.DATAGRAM_DATA_V4, WfpConstantIdentifiers.SublayerRegistration.DATAGRAM_DATA_V6,
            WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V4, WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V6,
            WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V4, WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V6,
            WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V4_DISCARD,
            WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V6_DISCARD,
            WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V4_DISCARD,
            WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V6_DISCARD,
        };
    }

    /// <summary>
    /// Finds the FW sub layer identifier associated with the specified FW layer identifier.
    /// </summary>
    /// <remarks>
    /// https://learn.microsoft.com/windows/win32/fwp/management-layer-constants
    /// </remarks>
    /// <param name="layerKey">Specifies a FW layer identifier.</param>
    /// <returns>A FW sub layer identifier that corresponds to the FW layer identifier.</returns>
    internal static Guid GetSubLayerFromLayer(Guid layerKey)
    {
        // Assigned on every branch below except the final else, which throws instead.
        Guid filterSubLayerGuid;

        // Compares the key against each known layer GUID in turn and picks the sublayer with the
        // matching name. For example, FWPM_LAYER_INBOUND_TRANSPORT_V6 falls through to the
        // INBOUND_TRANSPORT_V6 branch and returns that sublayer key.
        if (layerKey == WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V4)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_CONNECT_V4;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V6)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_CONNECT_V6;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_RECV_ACCEPT_V4;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.ALE_AUTH_RECV_ACCEPT_V6;
        }

        // ICMP
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_DATAGRAM_DATA_V4)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.DATAGRAM_DATA_V4;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_DATAGRAM_DATA_V6)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.DATAGRAM_DATA_V6;
        }

        // INBOUND_TRANSPORT
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_INBOUND_TRANSPORT_V4)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V4;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_INBOUND_TRANSPORT_V6)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V6;
        }

        // OUTBOUND_TRANSPORT
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_OUTBOUND_TRANSPORT_V4)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V4;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_OUTBOUND_TRANSPORT_V6)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V6;
        }

        // INBOUND_TRANSPORT_DISCARD
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_INBOUND_TRANSPORT_V4_DISCARD)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V4_DISCARD;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_INBOUND_TRANSPORT_V6_DISCARD)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.INBOUND_TRANSPORT_V6_DISCARD;
        }

        // OUTBOUND_TRANSPORT_DISCARD
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_OUTBOUND_TRANSPORT_V4_DISCARD)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V4_DISCARD;
        }
        else if (layerKey == WfpLayerGuids.FWPM_LAYER_OUTBOUND_TRANSPORT_V6_DISCARD)
        {
            filterSubLayerGuid = WfpConstantIdentifiers.SublayerRegistration.OUTBOUND_TRANSPORT_V6_DISCARD;
        }
        else
        {
            // Any layer without a branch ends here, including FWPM_LAYER_ALE_CONNECT_REDIRECT_V4
            // and V6, which LayerGuids does recognise. The exception message carries the unmatched
            // key.
            throw new WFPException($"Sublayer not found for {layerKey}");
        }

        return filterSubLayerGuid;
    }
}
