/*
 * Tokenised text item whose tokens are added to an observable collection at construction. A
 * hyperlink click in the view is forwarded through the event facade as an in-app hyperlink event
 * that carries the link and the analytics key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using RalsaFen.Controls.Controls.DynamicContent;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicExtraText : DynamicExtendedText
{
    private readonly IEventFacade _eventFacade;

    public ObservableCollection<TextToken> TextTokens { get; } = new();

    public DynamicExtraText(
        IEnumerable<TextToken> tokens,
        IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
        TextTokens.AddRange(tokens);
    }

    /// <summary>
    /// The publish is awaited, so the returned task completes only after PublishAsync has
    /// completed.
    /// </summary>
    public async Task OnClick(HyperlinkClickedEventArgs args)
    {
        await _eventFacade.PublishAsync(new InAppNotificationHyperlinkClicked(args.Link, args.AnalyticsKey));
    }
}
