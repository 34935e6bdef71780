// Stands in for Caliburn.Micro.Platform's IWindowManager/WindowManager: shows a view model's view in a window.
using System.Windows;

namespace Caliburn.Micro;

public interface IWindowManager
{
    Task<bool?> ShowDialogAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null);

    Task ShowWindowAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null);
}

public class WindowManager : IWindowManager
{
    public virtual async Task<bool?> ShowDialogAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null)
    {
        var window = await CreateWindowAsync(rootModel, context);
        return window.ShowDialog();
    }

    public virtual async Task ShowWindowAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null)
    {
        (await CreateWindowAsync(rootModel, context)).Show();
    }

    protected virtual async Task<Window> CreateWindowAsync(object rootModel, object? context)
    {
        var view = ViewLocator.LocateForModel(rootModel, null, context);
        var window = view as Window ?? new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
        ViewModelBinder.Bind(rootModel, window, context);
        if (rootModel is IHaveDisplayName named && window.Title.Length == 0)
        {
            window.Title = named.DisplayName;
        }

        if (rootModel is IActivate activate)
        {
            await activate.ActivateAsync();
        }

        if (rootModel is IDeactivate deactivate)
        {
            window.Closed += async (_, _) => await deactivate.DeactivateAsync(true);
        }

        return window;
    }
}
