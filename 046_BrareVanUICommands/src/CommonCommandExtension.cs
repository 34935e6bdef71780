using System.Windows;
using System.Windows.Input;

namespace BrareVan.UI.Commands;

/// <summary>
/// Attached Command: a left click (mouse up) on any element runs the command with the element's
/// DataContext, when the command can run.
/// </summary>
public static class CommonCommandExtension
{
    public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
        "Command", typeof(ICommand), typeof(CommonCommandExtension), new PropertyMetadata(null, OnCommandChanged));

    public static ICommand? GetCommand(DependencyObject element) => (ICommand?)element.GetValue(CommandProperty);

    public static void SetCommand(DependencyObject element, ICommand? value) => element.SetValue(CommandProperty, value);

    private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not UIElement element)
        {
            return;
        }

        element.MouseLeftButtonUp -= OnMouseLeftButtonUp;
        if (e.NewValue is not null)
        {
            element.MouseLeftButtonUp += OnMouseLeftButtonUp;
        }
    }

    private static void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        var element = (FrameworkElement)sender;
        if (GetCommand(element) is { } command && command.CanExecute(element.DataContext))
        {
            command.Execute(element.DataContext);
            e.Handled = true;
        }
    }
}
