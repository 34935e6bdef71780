/*
 * View model for the session limit toast. It exposes one async command that records a learn-more
 * click, then hands off to the help guide launcher, which disconnects before opening the page.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Vpn.Notifications.Translations;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using static BrareVan.FendaTo.Core.Enums.UIItemType;

namespace BrareVan.LorbeRel.Vpn.Notifications.SessionLimitNotification.ViewModels;

internal class SessionLimitReachedNotificationViewModel : PropertyChangedBase
{
    private readonly IBridaLiaUiEvents _events;
    private readonly ISessionLimitHelpGuideLauncher _helpGuideLauncher;

    public SessionLimitReachedNotificationViewModel(ICommandFactory commandFactory,
        IBridaLiaUiEvents events,
        ISessionLimitHelpGuideLauncher helpGuideLauncher)
    {
        _events = events;
        _helpGuideLauncher = helpGuideLauncher;
        // The factory-built command supplies the CancellationToken that OpenHelpGuide passes on to
        // the launcher.
        OpenHelpGuideCommand = commandFactory.Create("OpenHelpGuideCommand", OpenHelpGuide);
    }

    public IAsyncRelayCommand OpenHelpGuideCommand { get; }

    private async Task OpenHelpGuide(CancellationToken ct)
    {
        // Logged before the await, so the click is recorded even if disconnecting or opening the
        // page fails or is cancelled.
        _events.ItemClicked("session_limit", "learn_more", Button, string.Empty);
        await _helpGuideLauncher.OpenAfterDisconnecting(ct);
    }
}
