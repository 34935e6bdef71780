// Stands in for Caliburn.Micro.Platform's ViewLocator: finds the view of a view model by name
// ("...ViewModels.XViewModel" -> "...Views.XView") in AssemblySource.Instance.
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro;

public static class ViewLocator
{
    public static Type? LocateTypeForModelType(Type modelType)
    {
        var name = modelType.FullName!.Replace(".ViewModels.", ".Views.");
        name = name.EndsWith("ViewModel") ? name[..^"Model".Length] : name + "View";
        return AssemblySource.Instance.Append(modelType.Assembly)
            .Select(assembly => assembly.GetType(name))
            .FirstOrDefault(type => type is not null);
    }

    public static UIElement LocateForModel(object model, DependencyObject? displayLocation, object? context)
    {
        if (model is IViewAware viewAware && viewAware.GetView(context) is UIElement existing)
        {
            return existing;
        }

        var viewType = LocateTypeForModelType(model.GetType());
        if (viewType is null)
        {
            return new TextBlock { Text = $"Cannot find view for {model.GetType()}." };
        }

        var view = (UIElement)Activator.CreateInstance(viewType)!;
        // A view whose code-behind has no constructor loads its XAML here, as 076's locator does.
        (view as System.Windows.Markup.IComponentConnector)?.InitializeComponent();
        return view;
    }
}
