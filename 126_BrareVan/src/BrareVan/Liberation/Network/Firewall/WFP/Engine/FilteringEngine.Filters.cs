using System;
using BrareVan.Liberation.Network.Native;
using Windows.Win32;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Firewall.WFP.Engine;

internal partial class FilteringEngine
{
    /// <summary>
    /// Adds the filter to the sublayer of its layer. With keepExisting, a filter whose key is
    /// already present is left as it is.
    /// </summary>
    private static void InternalAddFilter(
        FwpmEngineClose0SafeHandle engineHandle,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        FWP_ACTION_TYPE action,
        Guid layerKey,
        WfpFilterCondition[] conditions,
        bool keepExisting)
    {
        if (keepExisting && WfpFilters.Exists(engineHandle, ruleId.FilterKey))
        {
            return;
        }

        var status = WfpFilters.Add(engineHandle, ruleId.FilterKey, ruleId.Name, ruleId.Description, flags, action,
            layerKey, GetSubLayerFromLayer(layerKey), null, conditions);
        if (status != 0)
        {
            throw new WFPException(nameof(PInvoke.FwpmFilterAdd0), status);
        }
    }
}
