/*
 * Analytics event for the remove-from-network button on the Meshnet permissions screen. Value is
 * always null, and IsDeviceLocal is fixed at construction.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Notifications.ManagingDevices;

internal sealed class MeshnetRemovedFromNetwork : IAnalyticsEvent
{
    public MeshnetRemovedFromNetwork(bool isDeviceLocal)
    {
        IsDeviceLocal = isDeviceLocal;
    }

    public bool IsDeviceLocal { get; }
    public string FromReference => "meshnet_permissions_screen";
    public string ItemName => "remove_from_network";
    public object? Value => null;
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Button;
}
