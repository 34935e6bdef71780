using System;

namespace LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

/// <summary>
/// A yes/no (and optional third button) question; Action is the message published when accepted.
/// </summary>
public class ConfirmationDialogViewModel(
    string title,
    string message,
    string primaryButtonText,
    string secondaryButtonText,
    string tertiaryButtonText = "",
    bool isLarge = false,
    Type? action = null) : BaseMessageBoxViewModel
{
    public string Title { get; } = title;
    public string Message { get; } = message;
    public string PrimaryButtonText { get; } = primaryButtonText;
    public string SecondaryButtonText { get; } = secondaryButtonText;
    public string TertiaryButtonText { get; } = tertiaryButtonText;
    public bool IsLarge { get; } = isLarge;
    public Type? Action { get; } = action;
}
