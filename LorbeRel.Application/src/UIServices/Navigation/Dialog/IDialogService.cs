using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.UIServices.Navigation.Dialog;

/// <summary>
/// The app's dialog service: modals by screen or by view-model name, popups and confirmations.
/// </summary>
public interface IDialogService
{
    Task ShowModal(string name);

    Task ShowModal(Screen screen);

    Task ShowDialog(Screen screen);

    Task ShowPopup(string name);

    Task ShowPopup(Screen screen);

    Task<ConfirmationDialogResult> ShowCustomConfirmationDialog(BaseMessageBoxViewModel screen);

    Task CloseAllPopups();

    Task ClosePopups(params Type[] viewModelTypes);

    Task<ConfirmationDialogResult> ShowConfirmationDialog(
        string title,
        string message,
        string yesButtonText,
        string noButtonText,
        string tertiaryButtonText = "",
        bool isLarge = false,
        string analyticsViewName = "",
        ConnectionSource? formReference = null);

    Task<ConfirmationDialogWithCheckBoxResult> ShowConfirmationDialogWithCheckBox(DialogPropertiesWithCheckBox properties);
}
