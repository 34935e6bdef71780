/*
 * Exposes WFP layer GUIDs under their Windows SDK names, each read from the PInvoke constant on
 * access. They cover the IPv4 and IPv6 ALE authorization and redirect layers, the datagram data
 * layers, and the inbound and outbound transport layers.
 */
using System;
using Windows.Win32;

namespace BrareVan.Liberation.Network.Native;

internal static class WfpLayerGuids
{
    /// <summary>
    /// ALE auth connect layers authorize outbound connection requests; the recv-accept pair below
    /// authorizes inbound ones.
    /// </summary>
    internal static Guid FWPM_LAYER_ALE_AUTH_CONNECT_V4 => PInvoke.FWPM_LAYER_ALE_AUTH_CONNECT_V4;

    internal static Guid FWPM_LAYER_ALE_AUTH_CONNECT_V6 => PInvoke.FWPM_LAYER_ALE_AUTH_CONNECT_V6;

    internal static Guid FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4 => PInvoke.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4;

    internal static Guid FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6 => PInvoke.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6;

    /// <summary>
    /// Connect-redirect layers let a filter redirect an outbound connection.
    /// </summary>
    internal static Guid FWPM_LAYER_ALE_CONNECT_REDIRECT_V4 => PInvoke.FWPM_LAYER_ALE_CONNECT_REDIRECT_V4;

    internal static Guid FWPM_LAYER_ALE_CONNECT_REDIRECT_V6 => PInvoke.FWPM_LAYER_ALE_CONNECT_REDIRECT_V6;

    internal static Guid FWPM_LAYER_DATAGRAM_DATA_V4 => PInvoke.FWPM_LAYER_DATAGRAM_DATA_V4;

    internal static Guid FWPM_LAYER_DATAGRAM_DATA_V6 => PInvoke.FWPM_LAYER_DATAGRAM_DATA_V6;

    internal static Guid FWPM_LAYER_INBOUND_TRANSPORT_V4 => PInvoke.FWPM_LAYER_INBOUND_TRANSPORT_V4;

    /// <summary>
    /// Each _DISCARD layer reports packets dropped at the matching transport layer.
    /// </summary>
    internal static Guid FWPM_LAYER_INBOUND_TRANSPORT_V4_DISCARD => PInvoke.FWPM_LAYER_INBOUND_TRANSPORT_V4_DISCARD;

    internal static Guid FWPM_LAYER_INBOUND_TRANSPORT_V6 => PInvoke.FWPM_LAYER_INBOUND_TRANSPORT_V6;

    internal static Guid FWPM_LAYER_INBOUND_TRANSPORT_V6_DISCARD => PInvoke.FWPM_LAYER_INBOUND_TRANSPORT_V6_DISCARD;

    internal static Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V4 => PInvoke.FWPM_LAYER_OUTBOUND_TRANSPORT_V4;

    internal static Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V4_DISCARD => PInvoke.FWPM_LAYER_OUTBOUND_TRANSPORT_V4_DISCARD;

    internal static Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V6 => PInvoke.FWPM_LAYER_OUTBOUND_TRANSPORT_V6;

    internal static Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V6_DISCARD => PInvoke.FWPM_LAYER_OUTBOUND_TRANSPORT_V6_DISCARD;
}
