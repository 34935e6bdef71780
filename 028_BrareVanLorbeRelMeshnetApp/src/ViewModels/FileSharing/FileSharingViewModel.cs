/*
 * Top-level file-sharing screen that shows the off screen while Meshnet is not on and the tab
 * container while it is. MeshnetStateEvent switches between the two. As a navigation segment named
 * container, it passes navigation on to whichever child is active through GetNext.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Application.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;

internal class FileSharingViewModel :
    Conductor<Screen>.Collection.OneActive,
    IUiEventHandler<MeshnetStateEvent>,
    INavigatableSegment,
    IOverrideNextNavigatable
{
    private readonly FileSharingOffViewModel _fileSharingOffViewModel;

    private readonly FileSharingTabContainerViewModel _fileSharingTabContainerViewModel;

    public FileSharingViewModel(
        FileSharingOffViewModel fileSharingOffViewModel,
        FileSharingTabContainerViewModel fileSharingTabContainerViewModel)
    {
        Segment = "container";
        _fileSharingOffViewModel = fileSharingOffViewModel;
        _fileSharingTabContainerViewModel = fileSharingTabContainerViewModel;
        this.EnableActiveItemSynchronization();
    }

    /// <inheritdoc />
    public NavigationSegment Segment { get; }

    public async Task Handle(MeshnetStateEvent notification, CancellationToken ct)
    {
        // Any state other than On, not only Off, shows the off screen.
        if (notification.State == MeshnetState.On)
        {
            await ActivateItemAsync(_fileSharingTabContainerViewModel, ct);
        }
        else
        {
            await ActivateItemAsync(_fileSharingOffViewModel, ct);
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Defaults to the off screen only if a state event has not already chosen a child before
        // initialization.
        if (ActiveItem == null)
        {
            ActiveItem = _fileSharingOffViewModel;
        }

        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public object? GetNext()
    {
        // Navigation continues into the child that is currently shown, so the same path leads to
        // different screens depending on Meshnet state.
        return ActiveItem;
    }
}
