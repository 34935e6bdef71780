/*
 * Fixed settings for the driver service: its name, display name, NDIS load-order group, TCPIP
 * dependency, a 30-second state transition timeout and a heal-failure limit of two.
 */
using System;

namespace BrareVan.Liberation.PacketDivert.Wrapper
{
    public static class Consts
    {
        public const string DriverName = "NDivert";
        public const string DriverDisplayName = "LorbeRel Divert Driver";
        public const string DriverLoadOrderGroup = "NDIS";
        public static readonly string[] DriverDependencies = { "TCPIP" };
        public static readonly TimeSpan ServiceStateTransitionTimeout = TimeSpan.FromSeconds(30);
        public const int DriverHealFailureCountLimit = 2;
    }
}
