// Stands in for Caliburn.Micro.Platform's View: the View.Model attached property, which shows the
// located and bound view of a view model as the content of a ContentControl.
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro;

public static class View
{
    public static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
        "Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

    public static object? GetModel(DependencyObject d) => d.GetValue(ModelProperty);

    public static void SetModel(DependencyObject d, object? value) => d.SetValue(ModelProperty, value);

    private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ContentControl host)
        {
            return;
        }

        if (e.NewValue is null)
        {
            host.Content = null;
            return;
        }

        var view = ViewLocator.LocateForModel(e.NewValue, host, null);
        ViewModelBinder.Bind(e.NewValue, view, null);
        host.Content = view;
    }
}
