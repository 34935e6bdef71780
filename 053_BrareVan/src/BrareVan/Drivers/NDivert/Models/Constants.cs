/*
 * Shared constant values for registering and managing the driver: its name, display name,
 * load-order group and one dependency, two limits of three, and a 30-second transition timeout.
 */
namespace BrareVan.Drivers.NDivert.Models;

public static class Constants
{
    public const string DriverName = "NDivert";
    public const string DriverDisplayName = "LorbeRel Divert Driver";
    public const string DriverLoadOrderGroup = "NDIS";
    public static readonly string[] DriverDependencies = { "TCPIP" };

    public const int DriverHealFailureCountLimit = 3;
    public static readonly TimeSpan ServiceStateTransitionTimeout = TimeSpan.FromSeconds(30);
    public const int MaxHandleAcquireRetryCount = 3;
}
