/*
 * Turns threat-protection UI interactions into calls on the injected IBridaLiaUiEvents sink. Each
 * method fixes the UIItemType or PopupType, so callers only give where the event came from and
 * which item it concerns. Every method forwards at once and keeps no state apart from the sink.
 * Most optional values are turned into strings, with empty text standing in for a missing value.
 */
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Analytics;

internal class ThreatProtectionAnalytics : IThreatProtectionAnalytics
{
    private readonly IBridaLiaUiEvents _uiEvents;

    public ThreatProtectionAnalytics(IBridaLiaUiEvents uiEvents)
    {
        _uiEvents = uiEvents;
    }

    /// <summary>
    /// A null value becomes an empty string, and anything else is sent as its ToString() text. So
    /// passing 5 reports "5", and passing nothing reports "".
    /// </summary>
    public void ButtonClicked(string fromReference, string itemName, object value = null)
    {
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Button, value?.ToString() ?? string.Empty);
    }

    public void TabOrScreenClicked(string fromReference, string itemName, object value = null)
    {
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.TabOrScreen, value?.ToString() ?? string.Empty);
    }

    public void TabOrScreenShowed(string fromReference, string itemName, object value = null)
    {
        _uiEvents.ItemShown(fromReference, itemName, UIItemType.TabOrScreen, value?.ToString() ?? string.Empty);
    }

    public void SliderClicked(string fromReference, string itemName, object value = null)
    {
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Slider, value?.ToString() ?? string.Empty);
    }

    /// <summary>
    /// Dropdown and hyperlink clicks carry no value, so empty text is always sent.
    /// </summary>
    public void DropdownClicked(string fromReference, string itemName)
    {
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Dropdown, string.Empty);
    }

    public void HyperlinkClicked(string fromReference, string itemName)
    {
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Hyperlink, string.Empty);
    }

    /// <summary>
    /// Unlike the object-valued overloads, the string value is passed on unchanged, so null reaches
    /// the sink as null.
    /// </summary>
    public void SwitchClicked(string fromReference, string itemName, string value = null)
    {
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Switch, value);
    }

    /// <summary>
    /// Only this overload lets the caller choose the popup type, and the extra detail text is
    /// always empty.
    /// </summary>
    public void NotificationShowed(PopupType popupType, string itemName)
    {
        _uiEvents.NotificationShowed(popupType, itemName, string.Empty);
    }

    /// <summary>
    /// Overloads without a popup type always report an in-app pop-up notification.
    /// </summary>
    public void NotificationShowed(string itemName)
    {
        _uiEvents.NotificationShowed(PopupType.InApp, itemName, string.Empty);
    }

    public void NotificationOpened(string itemName)
    {
        _uiEvents.NotificationOpened(PopupType.InApp, itemName, string.Empty);
    }

    /// <summary>
    /// A closed notification is reported to the sink as a hidden one.
    /// </summary>
    public void NotificationClosed(string itemName)
    {
        _uiEvents.NotificationHidden(PopupType.InApp, itemName, string.Empty);
    }
}
