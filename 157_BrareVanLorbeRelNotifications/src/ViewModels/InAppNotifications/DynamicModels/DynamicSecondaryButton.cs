/*
 * Button whose click publishes InAppNotificationsDynamicButtonClicked with its hyperlink, text,
 * analytics key and false, fire-and-forget with no cancellation. That false is its only difference
 * from the primary button.
 */
using System.Threading;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicSecondaryButton : DynamicButton
{
    private readonly IEventFacade _eventFacade;

    public DynamicSecondaryButton(string text, string hyperlink, string? analyticsKey, IEventFacade eventFacade)
        : base(text, hyperlink, analyticsKey)
    {
        _eventFacade = eventFacade;
    }

    public override void OnClick()
    {
        _eventFacade.PublishAndForget(
            new InAppNotificationsDynamicButtonClicked(HyperLink, Text, AnalyticsKey, false), CancellationToken.None);
    }
}
