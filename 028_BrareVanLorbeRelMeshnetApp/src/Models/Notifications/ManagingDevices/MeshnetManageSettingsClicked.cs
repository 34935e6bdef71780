/*
 * Analytics event for the manage-settings button on the Meshnet screen. As a button click it
 * carries a null Value, only the fixed reference and item names plus IsDeviceLocal.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Notifications.ManagingDevices;

internal sealed class MeshnetManageSettingsClicked : IAnalyticsEvent
{
    public MeshnetManageSettingsClicked(bool isDeviceLocal)
    {
        IsDeviceLocal = isDeviceLocal;
    }

    public bool IsDeviceLocal { get; }
    public string FromReference => "meshnet_screen";
    public string ItemName => "manage_settings";
    public object? Value => null;
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Button;
}
