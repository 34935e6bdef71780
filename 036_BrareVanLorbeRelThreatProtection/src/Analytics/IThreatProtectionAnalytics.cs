using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Analytics;

public interface IThreatProtectionAnalytics
{
    void ButtonClicked(string fromReference, string itemName, object value = null);
    void TabOrScreenClicked(string fromReference, string itemName, object value = null);
    void TabOrScreenShowed(string fromReference, string itemName, object value = null);
    void SliderClicked(string fromReference, string itemName, object value = null);
    void DropdownClicked(string fromReference, string itemName);
    void HyperlinkClicked(string fromReference, string itemName);
    void SwitchClicked(string fromReference, string itemName, string value = null);
    void NotificationShowed(PopupType popupType, string itemName);
    void NotificationShowed(string itemName);
    void NotificationOpened(string itemName);
    void NotificationClosed(string itemName);
}
