using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace BrareVan.LorbeRel.Security.UI.Logout.ViewModels;

/// <summary>
/// Provides a view model for configuring and displaying a message box dialog with customizable content, buttons,and behavior options.
/// </summary>
public class LogoutConfirmationDialogViewModel : BaseMessageBoxViewModel
{
    /// <summary>
    /// Adds no members; the dialog text and buttons come from BaseMessageBoxViewModel settings.
    /// </summary>
    public LogoutConfirmationDialogViewModel()
    {
    }
}
