// Stands in for Caliburn.Micro.Platform's XamlPlatformProvider: UI-thread calls through the WPF dispatcher.
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro;

public class XamlPlatformProvider : IPlatformProvider
{
    private readonly Dispatcher _dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

    public virtual bool InDesignMode => DesignerProperties.GetIsInDesignMode(new DependencyObject());

    public virtual bool PropertyChangeNotificationsOnUIThread => true;

    public virtual void BeginOnUIThread(Action action) => _dispatcher.BeginInvoke(action);

    public virtual Task OnUIThreadAsync(Func<Task> action) => _dispatcher.InvokeAsync(action).Task.Unwrap();

    public virtual void OnUIThread(Action action)
    {
        if (_dispatcher.CheckAccess()) action();
        else _dispatcher.Invoke(action);
    }

    public virtual object GetFirstNonGeneratedView(object view) => view;

    public virtual void ExecuteOnFirstLoad(object view, Action<object> handler)
    {
        if (view is not FrameworkElement element || element.IsLoaded)
        {
            handler(view);
            return;
        }

        RoutedEventHandler? loaded = null;
        loaded = (_, _) => { element.Loaded -= loaded; handler(view); };
        element.Loaded += loaded;
    }

    public virtual void ExecuteOnLayoutUpdated(object view, Action<object> handler)
    {
        if (view is not FrameworkElement element)
        {
            handler(view);
            return;
        }

        EventHandler? updated = null;
        updated = (_, _) => { element.LayoutUpdated -= updated; handler(view); };
        element.LayoutUpdated += updated;
    }

    public virtual Func<CancellationToken, Task> GetViewCloseAction(object viewModel, ICollection<object> views, bool? dialogResult) => _ =>
    {
        foreach (var window in views.OfType<Window>())
        {
            if (dialogResult is not null && window.IsActive) window.DialogResult = dialogResult;
            window.Close();
        }
        return Task.CompletedTask;
    };
}
