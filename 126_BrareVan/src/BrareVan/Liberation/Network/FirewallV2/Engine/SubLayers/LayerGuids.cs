/*
 * Chooses the ALE authorization layer for a traffic direction and IP version. It also reports
 * which layers are connect or connect-redirect layers.
 */
using System;
using BrareVan.Liberation.Network.Native;

namespace BrareVan.Liberation.Network.FirewallV2.Engine.SubLayers;

internal static class LayerGuids
{
    /// <summary>
    /// Inbound traffic maps to the receive-accept layers and outbound traffic to the connect
    /// layers. For example, isOutbound false with isIpV6 true returns
    /// FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6.
    /// </summary>
    internal static Guid GetLayerGuid(bool isOutbound, bool isIpV6)
    {
        if (!isOutbound)
        {
            return isIpV6
                ? WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6
                : WfpLayerGuids.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4;
        }

        return isIpV6
            ? WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V6
            : WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V4;
    }

    /// <summary>
    /// True for exactly four keys: the two connect layers and the two connect-redirect layers.
    /// Every other key returns false.
    /// </summary>
    public static bool SupportsOriginalAppId(Guid layerKey)
    {
        return layerKey == WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V4
               || layerKey == WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V6
               || layerKey == WfpLayerGuids.FWPM_LAYER_ALE_CONNECT_REDIRECT_V4
               || layerKey == WfpLayerGuids.FWPM_LAYER_ALE_CONNECT_REDIRECT_V6;
    }
}
