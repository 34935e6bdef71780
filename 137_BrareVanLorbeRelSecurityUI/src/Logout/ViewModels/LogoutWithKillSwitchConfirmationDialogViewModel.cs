using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace BrareVan.LorbeRel.Security.UI.Logout.ViewModels;

/// <summary>
/// Provides a view model for configuring and displaying a message box dialog with customizable content, buttons,and behavior options.
/// </summary>
public class LogoutWithKillSwitchConfirmationDialogViewModel : BaseMessageBoxViewModel
{
    /// <summary>
    /// Adds no members; a distinct type so a view can be matched to this kill switch dialog.
    /// </summary>
    public LogoutWithKillSwitchConfirmationDialogViewModel()
    {
    }
}
