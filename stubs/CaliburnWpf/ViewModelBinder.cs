// Stands in for Caliburn.Micro.Platform's ViewModelBinder: sets the view's data context, attaches the
// view to a view-aware model and applies the x:Name conventions: a button named like a model method
// calls it (enabled by Can<Name> when the model has it); a content control named like a model property
// shows that model's view; other named elements bind their main property to the model property.
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro;

public static class ViewModelBinder
{
    public static void Bind(object viewModel, DependencyObject view, object? context)
    {
        if (view is FrameworkElement element)
        {
            element.DataContext = viewModel;
            ApplyConventions(viewModel, element);
        }

        if (viewModel is IViewAware viewAware)
        {
            viewAware.AttachView(view, context);
        }
    }

    private static void ApplyConventions(object viewModel, FrameworkElement view)
    {
        var type = viewModel.GetType();
        foreach (var element in NamedElements(view))
        {
            if (element is ButtonBase button && type.GetMethod(element.Name, BindingFlags.Public | BindingFlags.Instance) is { } method)
            {
                button.Click += async (_, _) =>
                {
                    if (method.Invoke(viewModel, method.GetParameters().Length == 0 ? null : [button.DataContext]) is Task task)
                    {
                        await task;
                    }
                };
                if (type.GetProperty("Can" + element.Name) is not null && BindingOperations.GetBinding(button, UIElement.IsEnabledProperty) is null)
                {
                    button.SetBinding(UIElement.IsEnabledProperty, new Binding("Can" + element.Name));
                }

                continue;
            }

            if (type.GetProperty(element.Name) is null)
            {
                continue;
            }

            var (property, mode) = element switch
            {
                ButtonBase and not ToggleButton => (null, BindingMode.OneWay),
                ContentControl and not ToggleButton => (View.ModelProperty, BindingMode.OneWay),
                ItemsControl => (ItemsControl.ItemsSourceProperty, BindingMode.OneWay),
                TextBox => (TextBox.TextProperty, BindingMode.TwoWay),
                TextBlock => (TextBlock.TextProperty, BindingMode.OneWay),
                ToggleButton => (ToggleButton.IsCheckedProperty, BindingMode.TwoWay),
                RangeBase => (RangeBase.ValueProperty, BindingMode.TwoWay),
                _ => (null, BindingMode.OneWay)
            };
            if (property is not null && BindingOperations.GetBinding(element, property) is null && element.ReadLocalValue(property) == DependencyProperty.UnsetValue)
            {
                element.SetBinding(property, new Binding(element.Name) { Mode = mode });
            }

            var itemType = type.GetProperty(element.Name)!.PropertyType.GetInterfaces().Append(type.GetProperty(element.Name)!.PropertyType)
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0];
            if (element is ItemsControl { ItemTemplate: null, DisplayMemberPath.Length: 0 } items && itemType is { IsValueType: false } && itemType != typeof(string))
            {
                // Each item (a view model) shows its own view.
                var host = new FrameworkElementFactory(typeof(ContentControl));
                host.SetBinding(View.ModelProperty, new Binding());
                items.ItemTemplate = new DataTemplate { VisualTree = host };
            }
        }
    }

    private static IEnumerable<FrameworkElement> NamedElements(DependencyObject root)
    {
        foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
        {
            if (child is FrameworkElement { Name.Length: > 0 } named)
            {
                yield return named;
            }

            // A named content control hosts another model's view, which binds its own names.
            if (child is ContentControl { Name.Length: > 0 } and not ButtonBase)
            {
                continue;
            }

            foreach (var descendant in NamedElements(child))
            {
                yield return descendant;
            }
        }
    }
}
