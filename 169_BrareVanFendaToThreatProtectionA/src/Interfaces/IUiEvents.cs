using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.ThreatProtectionApp.Enums;

namespace BrareVan.FendaTo.ThreatProtectionApp.Interfaces
{
    /// <summary>
    /// Records interface events for analytics, each returning a ThreatProtectionAppAnalyticsResult
    /// the caller can inspect. The three Notification methods identify a popup by its PopupType and
    /// take optional item name and value that may be null. The three Item methods instead identify
    /// the element by a free-text fromReference and itemName plus a UIItemType, so the page or
    /// window is carried as a string rather than an enum. Hidden, opened and showed are separate
    /// events for the same popup, so an implementation can count each stage of one notification
    /// independently. ItemShowed covers elements displayed at once, while ItemHovered and
    /// ItemClicked need user action; passing the same fromReference and itemName across the three
    /// lets the events be matched to one item. The shown contract states nothing about null
    /// itemValue for the Item methods.
    /// </summary>
    public interface IUiEvents
    {
        /// <summary>
        /// <para>Sets info that a temporary popup was hidden for a specific window</para>
        /// </summary>
        /// <param name="type">An enum of possible choices</param>
        /// <param name="itemName"><para>An optional parameter with clarified data of an object</para>
        /// <para>can be <c>null</c> if item name is not relevant</para></param>
        /// <param name="itemValue"><para>An optional parameter with clarified data of an object</para>
        /// <para>can be <c>null</c> if item value is not relevant</para></param>
        ThreatProtectionAppAnalyticsResult NotificationHidden(PopupType type, string itemName, string itemValue);

        /// <summary>
        /// <para>Sets info that temporary popup was opened during the session</para>
        /// </summary>
        /// <param name="type">An enum of possible choices</param>
        /// <param name="itemName"><para>An optional parameter with clarified data of an object</para>
        /// <para>can be <c>null</c> if item name is not relevant</para></param>
        /// <param name="itemValue"><para>An optional parameter with clarified data of an object</para>
        /// <para>can be <c>null</c> if item value is not relevant</para></param>
        ThreatProtectionAppAnalyticsResult NotificationOpened(PopupType type, string itemName, string itemValue);

        /// <summary>
        /// <para>Sets if a temporary popup was visible on the screen for a specific window</para>
        /// </summary>
        /// <param name="type">An enum of possible choices</param>
        /// <param name="itemName"><para>An optional parameter with clarified data of an object</para>
        /// <para>can be <c>null</c> if item name is not relevant</para></param>
        /// <param name="itemValue"><para>An optional parameter with clarified data of an object</para>
        /// <para>can be <c>null</c> if item value is not relevant</para></param>
        ThreatProtectionAppAnalyticsResult NotificationShowed(PopupType type, string itemName, string itemValue);

        /// <summary>
        /// Event for UI item being clicked.
        /// </summary>
        /// <param name="fromReference">Indicates current context - from which page/window the action is made.</param>
        /// <param name="itemName">UI item name, e.g. 'button1'.</param>
        /// <param name="itemType">Type of UI item.</param>
        /// <param name="itemValue">Value of UI item (if present).</param>
        ThreatProtectionAppAnalyticsResult ItemClicked(string fromReference, string itemName, UIItemType itemType,
            string itemValue);

        /// <summary>
        /// Event for UI item being hovered with the mouse.
        /// </summary>
        /// <param name="fromReference">Indicates current context - from which page/window the action is made.</param>
        /// <param name="itemName">UI item name, e.g. 'button1'.</param>
        /// <param name="itemType">Type of UI item.</param>
        /// <param name="itemValue">Value of UI item (if present).</param>
        ThreatProtectionAppAnalyticsResult ItemHovered(string fromReference, string itemName, UIItemType itemType,
            string itemValue);

        /// <summary>
        /// Used to track when UI items are instantly shown to the user.
        /// </summary>
        /// <param name="fromReference">Indicates current context - from which page/window the action is made.</param>
        /// <param name="itemName">UI item name, e.g. 'button1'.</param>
        /// <param name="itemType">Type of UI item.</param>
        /// <param name="itemValue">Value of UI item (if present).</param>
        ThreatProtectionAppAnalyticsResult ItemShowed(string fromReference, string itemName, UIItemType itemType,
            string itemValue);
    }
}
