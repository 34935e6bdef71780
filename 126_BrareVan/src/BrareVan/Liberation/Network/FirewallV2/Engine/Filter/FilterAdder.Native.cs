using System;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Engine.SubLayers;
using BrareVan.Liberation.Network.FirewallV2.Models;
using BrareVan.Liberation.Network.Native;
using Windows.Win32;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.FirewallV2.Engine.Filter;

internal static partial class FilterAdder
{
    /// <summary>
    /// Adds the filter to the sublayer of its layer, weighted by the engine options for its action.
    /// </summary>
    private static void InternalAddFirewallPermission(FwpmEngineClose0SafeHandle engineHandle,
                                                      IWfpRuleIdentifier ruleId,
                                                      FilterEngineOptions engineOptions,
                                                      FWPM_FILTER_FLAGS flags,
                                                      FWP_ACTION_TYPE actionType,
                                                      Guid layerKey,
                                                      WfpFilterCondition[] conditions)
    {
        var status = WfpFilters.Add(engineHandle, ruleId.FilterKey, ruleId.Name, ruleId.Description, flags, actionType,
            layerKey, EngineSubLayers.GetSubLayerFromLayer(layerKey), engineOptions.GetWeight(actionType), conditions);
        if (status != 0)
        {
            throw new WFPException(nameof(PInvoke.FwpmFilterAdd0), status);
        }
    }
}
