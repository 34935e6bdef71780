/*
 * Analytics event for the incoming-connections toggle on the Meshnet permissions screen. Value
 * reports IsOn as the string on or off, and IsDeviceLocal is set once through the constructor.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Notifications.ManagingDevices;

internal sealed class MeshnetIncomingConnectionSwitched : IAnalyticsEvent
{
    public MeshnetIncomingConnectionSwitched(bool isDeviceLocal, bool isOn)
    {
        IsDeviceLocal = isDeviceLocal;
        IsOn = isOn;
    }

    public bool IsDeviceLocal { get; }
    public bool IsOn { get; }
    public string FromReference => "meshnet_permissions_screen";
    public string ItemName => "incoming_connections";
    public object Value => IsOn ? "on" : "off";
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Toggle;
}
