/*
 * Shortcuts that show a large dialog with dragging disabled, as a Modal or a Popup. One Popup
 * overload also takes a data context. All other DialogProperties keep their defaults, so the Yes
 * button is Close and the No and Cancel buttons are empty.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using System.Threading.Tasks;
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Extensions;

public static class DialogProviderExtensions
{
    public static Task<ConfirmationDialogResult> ShowModal<TView>(this IDialogProvider dialogProvider) where TView : FrameworkElement
    {
        var properties = new DialogProperties
        {
            IsLarge = true,
            DialogType = DialogType.Modal,
            IsDraggingDisabled = true
        };

        return dialogProvider.Show<TView>(properties);
    }

    /// <summary>
    /// With no DataContext, DialogZoneContentViewFactory falls back to the view model registered
    /// for the view, or to null.
    /// </summary>
    public static Task<ConfirmationDialogResult> ShowPopup<TView>(this IDialogProvider dialogProvider) where TView : FrameworkElement
    {
        var properties = new DialogProperties
        {
            IsLarge = true,
            DialogType = DialogType.Popup,
            IsDraggingDisabled = true
        };

        return dialogProvider.Show<TView>(properties);
    }

    /// <summary>
    /// The given object becomes the DataContext and takes precedence over any registered view model
    /// in DialogZoneContentViewFactory.
    /// </summary>
    public static Task<ConfirmationDialogResult> ShowPopup<TView>(this IDialogProvider dialogProvider, object dataContext) where TView : FrameworkElement
    {
        var properties = new DialogProperties
        {
            IsLarge = true,
            DialogType = DialogType.Popup,
            IsDraggingDisabled = true,
            DataContext = dataContext
        };

        return dialogProvider.Show<TView>(properties);
    }
}
