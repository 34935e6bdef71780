/*
 * Switches the Meshnet area between an "off" and an "on" screen as MeshnetStateEvent messages
 * arrive. Both screens are injected once and reused; the conductor keeps only one of them active
 * at a time, and the off screen is shown until the first event.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using LorbeRel.Application.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

internal class MeshnetMainViewModel : Conductor<Screen>.Collection.OneActive,
    IEventHandler<MeshnetStateEvent>
{
    private readonly MeshnetOffViewModel _meshnetOffViewModel;
    private readonly MeshnetOnViewModel _meshnetOnViewModel;

    public MeshnetMainViewModel(
        MeshnetOffViewModel meshnetOffViewModel,
        MeshnetOnViewModel meshnetOnViewModel)
    {
        _meshnetOffViewModel = meshnetOffViewModel;
        _meshnetOnViewModel = meshnetOnViewModel;

        ActiveItem = _meshnetOffViewModel;

        this.EnableActiveItemSynchronization();
    }

    /// <summary>
    /// Any state other than On falls back to the off screen.
    /// </summary>
    public Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken)
        => message.State switch
        {
            MeshnetState.Off => ActivateItemAsync(_meshnetOffViewModel, cancellationToken),
            MeshnetState.On => ActivateItemAsync(_meshnetOnViewModel, cancellationToken),
            _ => ActivateItemAsync(_meshnetOffViewModel, cancellationToken)
        };
}
