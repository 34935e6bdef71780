using System;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.UIServices.Navigation.Dialog;

/// <summary>
/// Opens dialogs and modals as windows owned by the shell, telling the shell to dim while they are open.
/// </summary>
public class AppWindowManager : WindowManager, IAppWindowManager
{
    public event EventHandler<WindowShownEventArgs>? WindowShown;

    public async Task ShowAsync(Screen screen, bool shouldShowOverlay)
    {
        WindowShown?.Invoke(this, new WindowShownEventArgs(shouldShowOverlay));
        try
        {
            await ShowDialogAsync(screen);
        }
        finally
        {
            WindowShown?.Invoke(this, new WindowShownEventArgs(false));
        }
    }

    public Task<bool?> ShowDialogAsync(object rootModel) => ShowDialogAsync(rootModel, null, null);

    protected override async Task<System.Windows.Window> CreateWindowAsync(object rootModel, object? context)
    {
        var window = await base.CreateWindowAsync(rootModel, context);
        var owner = System.Windows.Application.Current?.MainWindow;
        if (owner is not null && !ReferenceEquals(owner, window) && owner.IsVisible)
        {
            window.Owner = owner;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        return window;
    }
}
