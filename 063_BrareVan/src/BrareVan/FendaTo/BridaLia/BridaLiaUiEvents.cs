/*
 * Reports notification and UI item interactions to the tracker and converts its reply into a
 * BridaLiaAnalyticsResult. Each of the six methods builds one parameter object, maps its enum
 * argument through CastHelpers, and attaches the current automation data context serialized to
 * JSON. The context is fetched anew on every call, so it reflects state at the moment of sending.
 * Null string arguments are replaced with empty strings before they reach the binding.
 */
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;

namespace BrareVan.FendaTo.BridaLia;

public class BridaLiaUiEvents : IBridaLiaUiEvents
{
    /// <summary>
    /// Queried on every event rather than cached; the constructor does not check it, so a null
    /// provider makes every send throw NullReferenceException.
    /// </summary>
    private readonly IAutomationDataContextProvider _automationDataContextProvider;

    public BridaLiaUiEvents(IAutomationDataContextProvider automationDataContextProvider)
    {
        _automationDataContextProvider = automationDataContextProvider;
    }

    /// <summary>
    /// The three notification methods differ only in which binding they call (close, open, show),
    /// and unlike the item methods they take no source reference.
    /// </summary>
    public BridaLiaAnalyticsResult NotificationHidden(PopupType type, string itemName, string itemValue)
    {
        return AnalyticsResultHelper.ParseResult(
            BrareVan.FendaTo.BridaLia.Internal.BridaliaTracker.BridaliaSendUserInterfaceNotificationsClose(
                new moose.bridalia.NotificationParams(
                    BrareVan.FendaTo.BridaLia.Internal.CastHelpers.CastPopupType(type),
                    itemName ?? string.Empty,
                    itemValue ?? string.Empty),
                _automationDataContextProvider.GetAutomationDataContext().ToJson()));
    }

    public BridaLiaAnalyticsResult NotificationOpened(PopupType type, string itemName, string itemValue)
    {
        return AnalyticsResultHelper.ParseResult(
            BrareVan.FendaTo.BridaLia.Internal.BridaliaTracker.BridaliaSendUserInterfaceNotificationsOpen(
                new moose.bridalia.NotificationParams(
                    BrareVan.FendaTo.BridaLia.Internal.CastHelpers.CastPopupType(type),
                    itemName ?? string.Empty,
                    itemValue ?? string.Empty),
                _automationDataContextProvider.GetAutomationDataContext().ToJson()));
    }

    public BridaLiaAnalyticsResult NotificationShowed(PopupType type, string itemName, string itemValue)
    {
        return AnalyticsResultHelper.ParseResult(
            BrareVan.FendaTo.BridaLia.Internal.BridaliaTracker.BridaliaSendUserInterfaceNotificationsShow(
                new moose.bridalia.NotificationParams(
                    BrareVan.FendaTo.BridaLia.Internal.CastHelpers.CastPopupType(type),
                    itemName ?? string.Empty,
                    itemValue ?? string.Empty),
                _automationDataContextProvider.GetAutomationDataContext().ToJson()));
    }

    /// <summary>
    /// The item methods put fromReference ahead of the name and place the mapped item type between
    /// name and value, the argument order the UiItemsParams constructor is called with here.
    /// </summary>
    public BridaLiaAnalyticsResult ItemClicked(string fromReference, string itemName, UIItemType itemType,
        string itemValue)
    {
        return AnalyticsResultHelper.ParseResult(
            BrareVan.FendaTo.BridaLia.Internal.BridaliaTracker.BridaliaSendUserInterfaceUiItemsClick(
                new moose.bridalia.UiItemsParams(
                    fromReference ?? string.Empty,
                    itemName ?? string.Empty,
                    BrareVan.FendaTo.BridaLia.Internal.CastHelpers.CastUiItemType(itemType),
                    itemValue ?? string.Empty),
                _automationDataContextProvider.GetAutomationDataContext().ToJson()));
    }

    /// <summary>
    /// Same as ItemClicked except that the hover binding is called.
    /// </summary>
    public BridaLiaAnalyticsResult ItemHovered(string fromReference, string itemName, UIItemType itemType,
        string itemValue)
    {
        return AnalyticsResultHelper.ParseResult(
            BrareVan.FendaTo.BridaLia.Internal.BridaliaTracker.BridaliaSendUserInterfaceUiItemsHover(
                new moose.bridalia.UiItemsParams(
                    fromReference ?? string.Empty,
                    itemName ?? string.Empty,
                    BrareVan.FendaTo.BridaLia.Internal.CastHelpers.CastUiItemType(itemType),
                    itemValue ?? string.Empty),
                _automationDataContextProvider.GetAutomationDataContext().ToJson()));
    }

    /// <summary>
    /// Same as ItemClicked except that the show binding is called; the return value is whatever
    /// ParseResult makes of the binding's reply.
    /// </summary>
    public BridaLiaAnalyticsResult ItemShown(string fromReference, string itemName, UIItemType itemType,
        string itemValue)
    {
        return AnalyticsResultHelper.ParseResult(
            BrareVan.FendaTo.BridaLia.Internal.BridaliaTracker.BridaliaSendUserInterfaceUiItemsShow(
                new moose.bridalia.UiItemsParams(
                    fromReference ?? string.Empty,
                    itemName ?? string.Empty,
                    BrareVan.FendaTo.BridaLia.Internal.CastHelpers.CastUiItemType(itemType),
                    itemValue ?? string.Empty),
                _automationDataContextProvider.GetAutomationDataContext().ToJson()));
    }
}
