using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.BrazeNotifications.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Messages.DeepLink;

namespace BrareVan.LorbeRel.BrazeNotifications.Notifications;

/// <summary>
/// Slide-up banner: text and image; a click reports it, opens its link (deep links inside the app) and closes the banner.
/// </summary>
internal sealed class SlideUpNotificationViewModel
{
    private readonly IForceLoginUrlOpener _forceLoginUrlOpener;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger _logger;
    private readonly Func<Task> _onClick;
    private readonly Action _close;

    public SlideUpNotificationViewModel(
        string text,
        Uri? imageUrl,
        string? imageAltText,
        Uri? clickUrl,
        IForceLoginUrlOpener forceLoginUrlOpener,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        ILogger logger,
        Func<Task> onClick,
        Action close)
    {
        Text = text;
        ImageUrl = imageUrl;
        ImageAltText = imageAltText;
        ClickUrl = clickUrl;
        _forceLoginUrlOpener = forceLoginUrlOpener;
        _eventFacade = eventFacade;
        _logger = logger;
        _onClick = onClick;
        _close = close;
        ClickCommand = commandFactory.Create("SlideUpClickCommand", OnClicked);
        CloseCommand = commandFactory.Create("SlideUpCloseCommand", _ => Task.Run(close));
    }

    public string Text { get; }

    public Uri? ImageUrl { get; }

    public string? ImageAltText { get; }

    public Uri? ClickUrl { get; }

    public IAsyncRelayCommand ClickCommand { get; }

    public IAsyncRelayCommand CloseCommand { get; }

    private async Task OnClicked(CancellationToken cancellationToken)
    {
        _onClick().SafeIgnore(_logger);
        if (ClickUrl is not null)
        {
            if (ClickUrl.IsDeepLink())
            {
                await _eventFacade.PublishAsync(new DeepLinkCalled(ClickUrl), cancellationToken);
            }
            else
            {
                await _forceLoginUrlOpener.OpenUrl(ClickUrl);
            }
        }

        _close();
    }
}
