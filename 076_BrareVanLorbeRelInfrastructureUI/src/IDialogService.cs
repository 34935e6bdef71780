/*
 * Shows Caliburn.Micro screens as modal, dialog or popup, shows a custom confirmation message box
 * and returns its result, and closes every open popup.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface IDialogService
{
    Task<ConfirmationDialogResult> ShowCustomConfirmationDialog(BaseMessageBoxViewModel messageBoxViewModel);

    Task ShowModal(Screen screen);

    Task ShowDialog(Screen screen);

    /// <summary>
    /// Overload that takes a string in place of a Screen instance.
    /// </summary>
    Task ShowModal(string screen);

    Task ShowPopup(Screen screen);

    Task CloseAllPopups();
}
