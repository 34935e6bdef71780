/*
 * Caliburn screen behind a modal Braze notification: it exposes the elements to render and
 * commands for button, image, link and close clicks. Each click handler receives one shared
 * ModalButtonActions bundle whose delegates open links, publish deep links, log page-navigation
 * requests and close the screen. The impression callback fires when the screen activates. When the
 * modal has no close button, a button or image click closes it after that element's handler
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.BrazeNotifications.Contracts.ModalNotification.Elements;
using BrareVan.LorbeRel.BrazeNotifications.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Messages.DeepLink;

namespace BrareVan.LorbeRel.BrazeNotifications.ViewModels;

internal sealed class ModalNotificationViewModel : Screen
{
    private readonly IForceLoginUrlOpener _forceLoginUrlOpener;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger _logger;
    private readonly Func<Task> _onImpression;
    private readonly Func<string, ModalButtonActions, CancellationToken, Task> _onLinkClick;
    private readonly Func<Task> _onClose;
    /// <summary>
    /// Built once in the constructor and shared by every click, so all elements act through the
    /// same four delegates.
    /// </summary>
    private readonly ModalButtonActions _buttonActions;

    public IReadOnlyList<BaseElement> Elements { get; }

    public bool HasCloseButton { get; }

    public IAsyncRelayCommand<ButtonElement> ButtonCommand { get; }

    public IAsyncRelayCommand<ImageElement> ImageCommand { get; }

    public IAsyncRelayCommand CloseCommand { get; }

    public IAsyncRelayCommand LinkCommand { get; }

    public Action<string> Log { get; }

    public ModalNotificationViewModel(
        IReadOnlyList<BaseElement> elements,
        bool hasCloseButton,
        IForceLoginUrlOpener forceLoginUrlOpener,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        ILogger logger,
        Func<Task> onImpression,
        Func<string, ModalButtonActions, CancellationToken, Task> onLinkClick,
        Func<Task> onClose)
    {
        Elements = elements;
        HasCloseButton = hasCloseButton;

        _forceLoginUrlOpener = forceLoginUrlOpener;
        _eventFacade = eventFacade;
        _logger = logger;
        _onImpression = onImpression;
        _onLinkClick = onLinkClick;
        _onClose = onClose;

        // Exposes a delegate that writes each message it receives as a RemoteImage failure
        // warning.
        Log = message => _logger.LogWarning("RemoteImage failure: {Details}", message);

        ButtonCommand = commandFactory.Create<ButtonElement>("ButtonCommand", OnButtonClicked);

        ImageCommand = commandFactory.Create<ImageElement>("ImageCommand", OnImageClicked);

        CloseCommand = commandFactory.Create("CloseCommand", OnClose);

        LinkCommand = commandFactory.Create<UI.Aurora.Controls.Controls.Layout.Text.LinkToken>(
            "LinkCommand",
            OnLinkClicked);

        // The last delegate ignores its argument and closes this screen.
        _buttonActions = new ModalButtonActions(
            OpenLink,
            PublishDeepLink,
            NavigateToPage,
            _ => TryCloseAsync());
    }

    /// <summary>
    /// A null token or empty link does nothing. Otherwise the link goes to the caller's callback
    /// together with the actions bundle; unlike button clicks, this never closes the modal by
    /// itself.
    /// </summary>
    private Task OnLinkClicked(UI.Aurora.Controls.Controls.Layout.Text.LinkToken? linkToken, CancellationToken cancellationToken)
    {
        if (linkToken is null || string.IsNullOrEmpty(linkToken.Link))
        {
            return Task.CompletedTask;
        }

        return _onLinkClick(linkToken.Link, _buttonActions, cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Runs after base activation and is not awaited, so a slow impression report does not
        // delay showing the modal.
        _onImpression().SafeIgnore(_logger);
    }

    private async Task OnButtonClicked(ButtonElement? button, CancellationToken cancellationToken)
    {
        if (button is null)
        {
            return;
        }

        // The handler is awaited before closing so the action completes first; if it throws, the
        // close below is skipped.
        await button.OnClick(_buttonActions, cancellationToken);

        if (!HasCloseButton)
        {
            await TryCloseAsync();
        }
    }

    private async Task OnImageClicked(ImageElement? image, CancellationToken cancellationToken)
    {
        // An image without a click handler does nothing and does not close the modal.
        if (image?.OnClick is null)
        {
            return;
        }

        await image.OnClick(_buttonActions, cancellationToken);

        if (!HasCloseButton)
        {
            await TryCloseAsync();
        }
    }

    private Task PublishDeepLink(System.Uri target, CancellationToken cancellationToken)
    {
        return _eventFacade.PublishAsync(
            new DeepLinkCalled(target),
            cancellationToken);
    }

    /// <summary>
    /// Page navigation is only logged and completes at once.
    /// </summary>
    private Task NavigateToPage(string pageId, CancellationToken cancellationToken)
    {
        _logger.LogWarning("Modal page navigation is not supported (requested page '{PageId}')", pageId);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Deep links are published as events inside the app; every other URL goes through the
    /// force-login opener.
    /// </summary>
    private async Task OpenLink(System.Uri redirectTarget, CancellationToken cancellationToken)
    {
        if (redirectTarget.IsDeepLink())
        {
            await _eventFacade.PublishAsync(new DeepLinkCalled(redirectTarget), cancellationToken);
        }
        else
        {
            await _forceLoginUrlOpener.OpenUrl(redirectTarget);
        }
    }

    private async Task OnClose(CancellationToken cancellationToken)
    {
        // The close callback is started without awaiting it, so the screen closes even if that
        // callback is slow or fails.
        _onClose().SafeIgnore(_logger);
        await TryCloseAsync();
    }
}
