// Stands in for Caliburn.Micro.Platform's ViewModelBinder: sets the view's data context and attaches
// the view to a view-aware model (no naming conventions).
using System.Windows;

namespace Caliburn.Micro;

public static class ViewModelBinder
{
    public static void Bind(object viewModel, DependencyObject view, object? context)
    {
        if (view is FrameworkElement element)
        {
            element.DataContext = viewModel;
        }

        if (viewModel is IViewAware viewAware)
        {
            viewAware.AttachView(view, context);
        }
    }
}
