/*
 * Handles the ShowFileSharingMainWindow UI event by asking the injected navigator to switch the
 * main window to its file sharing tab.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.Messages.FileSharing;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Meshnet.App.Handlers;

internal class FileSharingNavigationHandler : IUiEventHandler<ShowFileSharingMainWindow>
{
    private readonly INavigator _navigator;

    public FileSharingNavigationHandler(
        INavigator navigator)
    {
        _navigator = navigator;
    }

    public async Task Handle(ShowFileSharingMainWindow message, CancellationToken ct)
    {
        // The string is cast to NavigationUri, and the cancellation token is passed on to the
        // navigation call.
        await _navigator.NavigateToMainTab((NavigationUri)"fileSharing", ct);
    }
}
