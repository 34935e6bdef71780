/*
 * Immutable bundle of the text and optional button callbacks that configure an informational
 * dialog; InfoDialogViewModel copies these values when it is constructed.
 */
using System;
using System.Windows;

namespace BrareVan.TelriRen.WizardSteps.Dialogs;

public class InfoDialogOptions
{
    /// <summary>
    /// Only the title, message and primary button text are required; the secondary text and both
    /// button actions default to null.
    /// </summary>
    public InfoDialogOptions(
        string title,
        string message,
        string primaryButtonText,
        string? secondaryButtonText = null,
        Action<Window>? primaryButtonAction = null,
        Action<Window>? secondaryButtonAction = null)
    {
        Title = title;
        Message = message;
        PrimaryButtonText = primaryButtonText;
        SecondaryButtonText = secondaryButtonText;
        PrimaryButtonAction = primaryButtonAction;
        SecondaryButtonAction = secondaryButtonAction;
    }

    public string Title { get; }
    public string Message { get; }
    public string PrimaryButtonText { get; }
    public string? SecondaryButtonText { get; }
    public Action<Window>? PrimaryButtonAction { get; }
    public Action<Window>? SecondaryButtonAction { get; }
}
