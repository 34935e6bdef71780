#nullable enable
using DeviceId;
using DeviceId.Components;
using DeviceId.Windows;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;

public partial class UniqueMachineUserIdGenerator
{
    /// <summary>
    /// The same user on the same machine always gets the same id: the user's uuid and the machine's
    /// components (Windows ids where served, the machine name elsewhere), hashed.
    /// </summary>
    private static string GenerateUniqueAppUserId(User user) =>
        Hash(new DeviceIdBuilder()
            .AddComponent("UserUuid", new DeviceIdComponent(user.Uuid))
            .AddMachineName()
            .OnWindows(windows => windows
                .AddMachineGuid()
                .AddMotherboardSerialNumber()
                .AddSystemDriveSerialNumber())
            .ToString());
}
