/*
 * MediatR request carrying the view model that the main view should show as its active item.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MediatR;

namespace BrareVan.TelriRen.Shared.Requests;

public sealed class SetMainViewActiveItem : IRequest
{
    public SetMainViewActiveItem(ObservableObject viewModel)
    {
        ViewModel = viewModel;
    }

    public ObservableObject ViewModel { get; }
}
