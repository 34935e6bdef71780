/*
 * Holds fixed GUIDs for WFP objects, one per ALE layer and IP version, so the same keys are used
 * on every run.
 */
using System;

namespace BrareVan.Liberation.Network.FirewallV2.Constants;

public static class VpnAdapterUnblockGuids
{
    /// <summary>
    /// Grouped as non-persistent, covering both connect and receive-accept for IPv4 and IPv6.
    /// </summary>
    public static class NonPersistent
    {
        public static Guid ALE_AUTH_CONNECT_V4 { get; } = new Guid("3489428c-8858-47b3-9f12-653409d07b75");
        public static Guid ALE_AUTH_CONNECT_V6 { get; } = new Guid("bee64757-839b-49d3-a055-fa5e6cd765a2");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 { get; } = new Guid("c5b8170e-9286-4b65-a061-dfec7d47bb0a");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 { get; } = new Guid("312fdf14-b70d-4f63-b57c-75d8fa80975c");
    }
}
