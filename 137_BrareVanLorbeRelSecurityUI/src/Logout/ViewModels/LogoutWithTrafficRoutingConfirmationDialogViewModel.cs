using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace BrareVan.LorbeRel.Security.UI.Logout.ViewModels;

/// <summary>
/// Provides a view model for configuring and displaying a message box dialog with customizable content, buttons,and behavior options.
/// </summary>
public class LogoutWithTrafficRoutingConfirmationDialogViewModel(string deviceName) : BaseMessageBoxViewModel
{
    /// <summary>
    /// Set once from the constructor argument and never changed, so the view reads a fixed device
    /// name.
    /// </summary>
    public string DeviceName { get; } = deviceName;
}
