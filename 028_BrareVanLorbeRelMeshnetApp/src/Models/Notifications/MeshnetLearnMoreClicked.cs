/*
 * Analytics and user-journey event for the learn-more web link. FromReference defaults to
 * meshnet_off_screen but can be reassigned, and Value stays null unless a caller sets it.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Notifications;

internal sealed class MeshnetLearnMoreClicked : IAnalyticsEvent, IUserJourneyEvent
{
    public string FromReference { get; set; } = "meshnet_off_screen";
    public string ItemName => "learn_more";
    public object? Value { get; set; }
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Web;
}
