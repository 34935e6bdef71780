using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Sdk.Extensions;
using BrareVan.BrazeWrapper.Sdk.Models;
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;
using BrareVan.LorbeRel.BrazeNotifications.Contracts.ModalNotification;
using BrareVan.LorbeRel.BrazeNotifications.Contracts.ModalNotification.Elements;

namespace BrareVan.LorbeRel.BrazeNotifications.Mappers;

/// <summary>
/// Turns the active page of a Braze modal into the dialog's elements; clicks, links, impression and close report back to Braze.
/// </summary>
internal sealed class ModalNotificationDataMapper(ILogger<ModalNotificationDataMapper> logger) : IModalNotificationDataMapper
{
    public ModalNotification Map(ModalDialogMessage message, CancellationToken ct) => new(
        message.ActivePage.Metadata.HasCloseButton,
        message.ActivePage.Elements.Select(element => MapElement(message, element)).ToArray(),
        () => message.SendImpressionEvent(logger, CancellationToken.None),
        (link, actions, token) => message.HandleLinkClick(link, uri => actions.OpenUrl(uri, token), logger, token),
        () => message.SendMessageCloseEvent(logger, CancellationToken.None));

    private BaseElement MapElement(ModalDialogMessage message, ContentElement element) => element switch
    {
        Header header => new HeaderElement(header.MarkdownText),
        Footer footer => new FooterElement(footer.MarkdownText),
        Paragraph paragraph => new ParagraphElement(paragraph.MarkdownText),
        Spacer spacer => new SpacerElement(spacer.Height),
        Image image => new ImageElement(image.Source, image.AccessibilityText ?? string.Empty, image.Actions.Length == 0 ? null : (actions, token) => HandleClick(message, image, actions, token)),
        Button button => new ButtonElement(button.Label, (actions, token) => HandleClick(message, button, actions, token)),
        _ => new UnknownElement(),
    };

    private Task HandleClick(ModalDialogMessage message, ClickableElement element, ModalButtonActions actions, CancellationToken ct) =>
        message.HandleButtonClick(element, actions.OpenUrl, actions.OpenDeepLink, actions.NavigateToPage, actions.Close, logger, ct);
}
