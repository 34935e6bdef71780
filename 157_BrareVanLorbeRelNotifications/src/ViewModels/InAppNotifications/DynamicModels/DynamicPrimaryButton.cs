/*
 * Button whose click publishes InAppNotificationsDynamicButtonClicked with its hyperlink, text,
 * analytics key and true, fire-and-forget with no cancellation. It differs from the secondary
 * button only in that final true.
 */
using System.Threading;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicPrimaryButton : DynamicButton
{
    private readonly IEventFacade _eventFacade;

    public DynamicPrimaryButton(string text, string hyperlink, string? analyticsKey, IEventFacade eventFacade)
        : base(text, hyperlink, analyticsKey)
    {
        _eventFacade = eventFacade;
    }

    public override void OnClick()
    {
        _eventFacade.PublishAndForget(
            new InAppNotificationsDynamicButtonClicked(HyperLink, Text, AnalyticsKey, true), CancellationToken.None);
    }
}
