/*
 * Fixed GUIDs in three sets, NonPersistent, Persistent and BootTime, each with one value per
 * direction and IP version, named after the WFP ALE connect and receive-accept layers.
 * ProcessBasedPermissionsGuids has the same shape, and ProcessPermissions uses its values as
 * filter keys.
 */
namespace BrareVan.Liberation.Network.FirewallV2.Constants;

using System;

public static class BaseBlockGuids
{
    public static class NonPersistent
    {
        /// <summary>
        /// Each property parses its string on every read, but Guid is a value type, so repeated
        /// reads compare equal.
        /// </summary>
        public static Guid ALE_AUTH_CONNECT_V4 => new("87C6A0E8-2FA5-4922-9C0B-49DB14E7EB9A");
        public static Guid ALE_AUTH_CONNECT_V6 => new("7F1EC501-03F1-492B-8E80-B8C6EF975E6C");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("9E27BBA1-C916-4AC7-8243-1D38ADA9C57C");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("753A6D4F-5433-4D26-855B-D2123C34EC4B");
    }

    public static class Persistent
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("5D81EC08-6189-405C-9AEF-3F664D82088C");
        public static Guid ALE_AUTH_CONNECT_V6 => new("528790F8-FA6E-46FA-9103-8A9233F99F3E");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("90094F8E-62C7-4212-B1B5-2B989FF07969");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("99F050FF-991D-4A3F-A5F0-9403D90B2353");
    }

    public static class BootTime
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("A0C1B55E-9CD8-4FEE-968D-393E39BECF1B");
        public static Guid ALE_AUTH_CONNECT_V6 => new("407B1949-E210-4067-BBB3-174FF80D09C7");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("28A57E89-2EC2-4CC7-93F2-8488D8183C49");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("73A9B0E4-328A-4BA0-B68E-B07FA1E6C4A0");
    }
}
