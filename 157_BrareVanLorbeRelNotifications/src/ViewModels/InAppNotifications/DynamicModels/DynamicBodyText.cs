/*
 * Body text item that wraps its tokens and event facade in a nested extra-text item, built once at
 * construction and exposed through ItemText.
 */
using System.Collections.Generic;
using RalsaFen.Controls.Controls.DynamicContent;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicBodyText(
    IEnumerable<TextToken> tokens,
    IEventFacade eventFacade)
    : DynamicExtendedText
{
    public DynamicExtraText ItemText { get; } = new(tokens, eventFacade);
}
