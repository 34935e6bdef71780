/*
 * Sends user-interface analytics to the native library: notification show, open and close, and UI
 * item show, hover and click. Each public method converts the app's PopupType or UIItemType to the
 * native enum, passes the strings through unchanged and maps the reply through
 * AnalyticsResultHelper. The conversion runs while the arguments are evaluated. An unmapped type
 * therefore throws ArgumentOutOfRangeException before anything is sent, and the caller gets an
 * exception, not a result code.
 */
using System;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.ThreatProtectionApp.Internal;
using BrareVan.FendaTo.ThreatProtectionApp.Interfaces;

namespace BrareVan.FendaTo.ThreatProtectionApp
{
    public class UiEvents : IUiEvents
    {
        /// <summary>
        /// Hidden is reported as the native close event.
        /// </summary>
        public Enums.ThreatProtectionAppAnalyticsResult NotificationHidden(PopupType type, string itemName, string itemValue)
        {
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_userInterface_notifications_close(Convert(type), itemName, itemValue));
        }

        /// <summary>
        /// Opened is reported as the native open event.
        /// </summary>
        public Enums.ThreatProtectionAppAnalyticsResult NotificationOpened(PopupType type, string itemName, string itemValue)
        {
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_userInterface_notifications_open(Convert(type), itemName, itemValue));
        }

        /// <summary>
        /// Showed is reported as the native show event.
        /// </summary>
        public Enums.ThreatProtectionAppAnalyticsResult NotificationShowed(PopupType type, string itemName, string itemValue)
        {
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_userInterface_notifications_show(Convert(type), itemName, itemValue));
        }

        /// <summary>
        /// fromReference goes first to the native call, ahead of itemName. Click, hover and show
        /// all use this argument shape and differ only in the native function they call.
        /// </summary>
        public Enums.ThreatProtectionAppAnalyticsResult ItemClicked(string fromReference, string itemName, UIItemType itemType, string itemValue)
        {
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_userInterface_uiItems_click(fromReference, itemName, Convert(itemType), itemValue));
        }

        public Enums.ThreatProtectionAppAnalyticsResult ItemHovered(string fromReference, string itemName, UIItemType itemType, string itemValue)
        {
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_userInterface_uiItems_hover(fromReference, itemName, Convert(itemType), itemValue));
        }

        public Enums.ThreatProtectionAppAnalyticsResult ItemShowed(string fromReference, string itemName, UIItemType itemType, string itemValue)
        {
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_userInterface_uiItems_show(fromReference, itemName, Convert(itemType), itemValue));
        }

        /// <summary>
        /// Maps eight UIItemType values to the native item types of the same name. The native
        /// Hyperlink type has no case here, so this wrapper never sends it.
        /// </summary>
        private ThreatprotectionappUserInterfaceItemType Convert(UIItemType type)
        {
            switch (type)
            {
                case UIItemType.Button:
                    return ThreatprotectionappUserInterfaceItemType.ThreatprotectionappUserInterfaceItemTypeButton;
                case UIItemType.CheckBox:
                    return ThreatprotectionappUserInterfaceItemType.ThreatprotectionappUserInterfaceItemTypeCheckBox;
                case UIItemType.RadioButton:
                    return ThreatprotectionappUserInterfaceItemType.ThreatprotectionappUserInterfaceItemTypeRadioButton;
                case UIItemType.Switch:
                    return ThreatprotectionappUserInterfaceItemType.ThreatprotectionappUserInterfaceItemTypeSwitch;
                case UIItemType.Slider:
                    return ThreatprotectionappUserInterfaceItemType.ThreatprotectionappUserInterfaceItemTypeSlider;
                case UIItemType.TextBox:
                    return ThreatprotectionappUserInterfaceItemType.ThreatprotectionappUserInterfaceItemTypeTextBox;
                case UIItemType.Dropdown:
                    return ThreatprotectionappUserInterfaceItemType.ThreatprotectionappUserInterfaceItemTypeDropdown;
                case UIItemType.TabOrScreen:
                    return ThreatprotectionappUserInterfaceItemType.ThreatprotectionappUserInterfaceItemTypeTabOrScreen;
                // Any other value, such as an integer cast to UIItemType that matches no case
                // above, throws before the native call runs.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Only InApp and External (sent as Push) have native counterparts, so any other PopupType throws.
        /// </summary>
        private ThreatprotectionappNotificationCategory Convert(PopupType type)
        {
            switch (type)
            {
                case PopupType.InApp:
                    return ThreatprotectionappNotificationCategory.ThreatprotectionappNotificationCategoryInApp;
                case PopupType.External:
                    return ThreatprotectionappNotificationCategory.ThreatprotectionappNotificationCategoryPush;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
