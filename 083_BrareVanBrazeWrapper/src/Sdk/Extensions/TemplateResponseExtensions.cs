/*
 * Turns templated in-app message payloads into SDK message models. The Get methods check the
 * payload's Type and required fields before building a ModalDialogMessage or SlideUpMessage;
 * through ThrowIfNull, a missing field raises BrazeProcessingException. The modal path also passes
 * the HTML message to the supplied parser to obtain its pages and active page. The Contains
 * methods run the same tests without throwing, so callers can check a payload before calling the
 * matching Get method.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using BrareVan.BrazeWrapper.Http.Exceptions;
using BrareVan.BrazeWrapper.Models.Responses;
using BrareVan.BrazeWrapper.Models.Responses.Data;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Exceptions;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

internal static class TemplateResponseExtensions
{
    /// <summary>
    /// Reads the type from the nested Data object; the response-level overload only unwraps
    /// TemplatedMessage first.
    /// </summary>
    public static InAppMessageTemplateType GetTemplatedMessageType(
        this TemplateResponsePayload templatedResponsePayload)
    {
        return templatedResponsePayload.TemplatedMessage.GetTemplatedMessageType();
    }

    public static InAppMessageTemplateType GetTemplatedMessageType(
        this TemplatedMessagePayload templatedMessagePayload)
    {
        return templatedMessagePayload.Data.Type;
    }

    public static ModalDialogMessage GetModalMessageData(
        this TemplateResponsePayload templatedResponsePayload,
        IInAppModalHtmlParser htmlParser)
    {
        return templatedResponsePayload.TemplatedMessage.Data.GetModalMessageData(htmlParser);
    }

    /// <summary>
    /// The type check runs before the field checks. After ThrowIfNull, Message is known to be
    /// non-null when it is handed to the parser. A null AssetUris becomes an empty array, so Assets
    /// is never null.
    /// </summary>
    public static ModalDialogMessage GetModalMessageData(
        this TemplatedMessageData messageData,
        IInAppModalHtmlParser htmlParser)
    {
        messageData.Type.ThrowIfNotExpected(InAppMessageTemplateType.Html);
        ThrowIfNull(messageData.Message, nameof(messageData.Message));
        ThrowIfNull(messageData.MessageClose, nameof(messageData.MessageClose));

        var parsedModalPages = htmlParser.ParseMessage(messageData.Message);

        return new()
        {
            Message = messageData.Message,
            TriggerId = messageData.TriggerId,
            MessageClose = messageData.MessageClose,
            Assets = messageData.AssetUris ?? Array.Empty<Uri>(),
            Pages = parsedModalPages.Pages,
            ActivePageId = parsedModalPages.ActivePageId,
        };
    }

    /// <summary>
    /// Tests the same three conditions as GetModalMessageData. If a required field is added there,
    /// it must be added here too, or this returns true for payloads that then throw.
    /// </summary>
    public static bool ContainsModalMessageData(this TemplatedMessageData payloadData) =>
        payloadData.Type == InAppMessageTemplateType.Html &&
        payloadData.Message != null &&
        payloadData.MessageClose != null;

    public static SlideUpMessage GetSlideUpMessageData(this TemplateResponsePayload templatedResponsePayload)
    {
        return templatedResponsePayload.TemplatedMessage.Data.GetSlideUpMessageData();
    }

    /// <summary>
    /// Seven fields are required, while Image, Action and ImageAltText are optional; a null alt
    /// text becomes an empty string. The ThrowIfNull calls are what allow the nullable values to be
    /// read through .Value below.
    /// </summary>
    public static SlideUpMessage GetSlideUpMessageData(this TemplatedMessageData payloadData)
    {
        payloadData.Type.ThrowIfNotExpected(InAppMessageTemplateType.SlideUp);
        ThrowIfNull(payloadData.Message, nameof(payloadData.Message));
        ThrowIfNull(payloadData.MessageClose, nameof(payloadData.MessageClose));
        ThrowIfNull(payloadData.SlideDirection, nameof(payloadData.SlideDirection));
        ThrowIfNull(payloadData.ClickAction, nameof(payloadData.ClickAction));
        ThrowIfNull(payloadData.CloseButtonColor, nameof(payloadData.CloseButtonColor));
        ThrowIfNull(payloadData.BackgroundColor, nameof(payloadData.BackgroundColor));
        ThrowIfNull(payloadData.TextColor, nameof(payloadData.TextColor));

        return new()
        {
            Message = payloadData.Message,
            TriggerId = payloadData.TriggerId,
            MessageClose = payloadData.MessageClose,
            SlideDirection = payloadData.SlideDirection.Value,
            Image = payloadData.Image,
            ImageAltText = payloadData.ImageAltText ?? string.Empty,
            ClickAction = payloadData.ClickAction.Value,
            Action = payloadData.Action,
            CloseButtonColor = payloadData.CloseButtonColor.Value,
            BackgroundColor = payloadData.BackgroundColor.Value,
            TextColor = payloadData.TextColor.Value,
        };
    }

    /// <summary>
    /// Mirrors the checks in GetSlideUpMessageData.
    /// </summary>
    public static bool ContainsSlideUpMessageData(this TemplatedMessageData payloadData) =>
        payloadData.Type == InAppMessageTemplateType.SlideUp &&
        payloadData is { Message: not null, MessageClose: not null, SlideDirection: not null, ClickAction: not null,
            CloseButtonColor: not null, BackgroundColor: not null, TextColor: not null };

    /// <summary>
    /// The NotNull attribute tells the compiler the field is non-null after a normal return, which
    /// permits the non-null use in the callers.
    /// </summary>
    private static void ThrowIfNull<T>([NotNull] T? field, string fieldName)
    {
        if (field is null)
        {
            throw new BrazeProcessingException(
                $"Unable to process template data: the required field `{fieldName}` was missing or null.");
        }
    }
}
