using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications;

/// <summary>
/// Turns the dynamic body of a notification into the view models its template shows; items of an unknown kind are skipped.
/// </summary>
internal static class DynamicTypesMapper
{
    public static DynamicContent? MapDynamicContent(Content? content, IEventFacade eventFacade) =>
        content is null ? null : new DynamicContent(content, content.ContentItems.Select(item => MapItem(item, eventFacade)).OfType<DynamicBaseItem>());

    private static DynamicBaseItem? MapItem(BasicItem item, IEventFacade eventFacade) => item switch
    {
        Headline headline => new DynamicHeadline(headline.Text),
        BodyText body => new DynamicBodyText(TextTokens.GetTextTokens(body.Text, body.MarkdownItems), eventFacade),
        ExtraText extra => new DynamicExtraText(TextTokens.GetTextTokens(extra.Text, extra.MarkdownItems), eventFacade),
        GroupedContentBlock block => new DynamicGroupedContentBlock(block.Items.Select(i => MapGroupedItem(i, eventFacade))),
        ButtonsBlock block => new DynamicButtonsBlock(block.Items.Select(i => MapItem(i, eventFacade)).OfType<DynamicBaseItem>()),
        ButtonsList list => new DynamicButtonsList(list.Items.Select(b => MapButton(b, eventFacade))),
        ButtonItem button => MapButton(button, eventFacade),
        _ => null,
    };

    private static DynamicGroupedContentItem MapGroupedItem(GroupedContentItem item, IEventFacade eventFacade) => item switch
    {
        BulletAndTextItem bullet => new DynamicBulletAndTextItem(bullet, eventFacade),
        NumberAndTextItem number => new DynamicNumberAndTextItem(number, eventFacade),
        IconAndTextItem icon => new DynamicIconAndTextItem(icon, eventFacade),
        _ => new DynamicGroupedContentItem(item, eventFacade),
    };

    private static DynamicButton MapButton(ButtonItem button, IEventFacade eventFacade) => button is SecondaryButton
        ? new DynamicSecondaryButton(button.Text, button.Hyperlink, button.AnalyticsKey, eventFacade)
        : new DynamicPrimaryButton(button.Text, button.Hyperlink, button.AnalyticsKey, eventFacade);
}
