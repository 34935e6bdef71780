/*
 * Message-box view model for a meshnet prompt whose heading, description and two button captions
 * are supplied by the caller and never change. Its three commands only forward to the base class's
 * primary, secondary and tertiary click handlers, so what each choice does to the dialog result is
 * decided in the base class.
 */
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Modals;

internal class MeshnetDemandModalViewModel : BaseMessageBoxViewModel
{
    public string Heading { get; }
    public string Description { get; }
    public string PrimaryButtonText { get; }
    public string SecondaryButtonText { get; }
    public IAsyncRelayCommand PrimaryCommand { get; }
    public IAsyncRelayCommand CancelCommand { get; }
    public IAsyncRelayCommand CloseCommand { get; }

    public MeshnetDemandModalViewModel(
        string heading,
        string description,
        string primaryButtonText,
        string secondaryButtonText,
        ICommandFactory commandFactory)
    {
        Heading = heading;
        Description = description;
        PrimaryButtonText = primaryButtonText;
        SecondaryButtonText = secondaryButtonText;
        PrimaryCommand = commandFactory.Create("PrimaryCommand", _ => OnPrimaryButtonClicked());
        CancelCommand = commandFactory.Create("CancelCommand", _ => OnSecondaryButtonClicked());
        CloseCommand = commandFactory.Create("CloseCommand", _ => OnTertiaryButtonClicked());
    }
}
