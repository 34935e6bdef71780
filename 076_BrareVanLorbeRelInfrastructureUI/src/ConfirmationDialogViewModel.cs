/*
 * Immutable data for a confirmation dialog: the constructor fixes the title, message, button
 * captions, size flag and an optional Type, and the inherited button handlers supply the result
 * and the closing.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public class ConfirmationDialogViewModel : BaseMessageBoxViewModel
{
    /// <summary>
    /// Only the title, the message and the first two captions are required; every value is stored
    /// as given, with no null checks.
    /// </summary>
    public ConfirmationDialogViewModel(string title,
        string message,
        string primaryButtonText,
        string secondaryButtonText,
        string tertiaryButtonText = "",
        bool isLarge = false,
        Type? action = null)
    {
        Title = title;
        Message = message;
        PrimaryButtonText = primaryButtonText;
        SecondaryButtonText = secondaryButtonText;
        TertiaryButtonText = tertiaryButtonText;
        IsLarge = isLarge;
        Action = action;
    }

    public string Title
    {
        get;
    }

    public string Message
    {
        get;
    }

    public string PrimaryButtonText
    {
        get;
    }

    public string SecondaryButtonText
    {
        get;
    }

    public string TertiaryButtonText
    {
        get;
    }

    public bool IsLarge
    {
        get;
    }

    public Type? Action
    {
        get;
    }
}
