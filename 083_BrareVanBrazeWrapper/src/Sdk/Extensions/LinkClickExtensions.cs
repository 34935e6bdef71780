/*
 * Handles a click on an in-app message link. Both overloads split the link into a navigation
 * target and a tracking value, send a button-click event only when that value is non-empty, then
 * open the target through the caller's callback; they differ only in whether the event goes
 * through the message or directly through an event service with a trigger id.
 */
using Microsoft.Extensions.Logging;

using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

public static class LinkClickExtensions
{
    public static async Task HandleLinkClick(
        this ModalDialogMessage message,
        string link,
        Func<Uri, Task> onNavigate,
        ILogger? logger,
        CancellationToken ct)
    {
        var navigationTarget = TrackingExtensions.SplitTrackingSuffix(link, out var sbcTrackingValue);

        if (string.IsNullOrEmpty(sbcTrackingValue) is false)
        {
            // The click event is awaited before navigating, so if it throws, the exception
            // propagates and navigation does not happen.
            await message.SendButtonClickEvent(sbcTrackingValue, logger, ct).ConfigureAwait(false);
        }

        await NavigateTo(navigationTarget, onNavigate, logger).ConfigureAwait(false);
    }

    public static async Task HandleLinkClick(
        this IBrazeEventService eventService,
        string triggerId,
        string link,
        Func<Uri, Task> onNavigate,
        ILogger? logger,
        CancellationToken ct)
    {
        var navigationTarget = TrackingExtensions.SplitTrackingSuffix(link, out var sbcTrackingValue);

        if (string.IsNullOrEmpty(sbcTrackingValue) is false)
        {
            await eventService.SendInAppMessageButtonClickEvent(triggerId, sbcTrackingValue, ct).ConfigureAwait(false);
        }

        await NavigateTo(navigationTarget, onNavigate, logger).ConfigureAwait(false);
    }

    private static async Task NavigateTo(string navigationTarget, Func<Uri, Task> onNavigate, ILogger? logger)
    {
        // A target that is not an absolute URI never reaches onNavigate; it is logged as a warning
        // only when a logger is supplied, and otherwise ignored.
        if (Uri.TryCreate(navigationTarget, UriKind.Absolute, out var navigationUri))
        {
            await onNavigate(navigationUri).ConfigureAwait(false);
        }
        else
        {
            logger?.LogWarning("Cannot open in-app message link {NavigationTarget} because it is not a valid absolute URL", navigationTarget);
        }
    }
}
