/*
 * Contract for showing dialogs in several forms: by FrameworkElement view type with properties, or
 * by a Window and Caliburn.Micro Screen pair that yields a typed result. Message boxes can be
 * shown with or without a check box.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using System.Windows;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public interface IDialogProvider
{
    Task<ConfirmationDialogResult> Show<TView>(
        DialogProperties properties)
        where TView : FrameworkElement;

    /// <summary>
    /// The result is nullable, so callers must handle a dialog that yields no value.
    /// </summary>
    Task<TResult?> Show<TView, TViewModel, TResult>()
        where TView : Window
        where TViewModel : Screen, IDialog<TResult>;

    Task<ConfirmationDialogResult> ShowMessageBox(DialogProperties properties);

    Task<ConfirmationDialogWithCheckBoxResult> ShowMessageBoxWithCheckBox(
        DialogPropertiesWithCheckBox properties);
}
