using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BrareVan.UI.Commands.Behaviors;

/// <summary>
/// Attached ActionWithParameter: clicking the button runs the bound command or one-argument
/// delegate with the button's DataContext.
/// </summary>
public static class ActionBehaviors
{
    public static readonly DependencyProperty ActionWithParameterProperty = DependencyProperty.RegisterAttached(
        "ActionWithParameter", typeof(object), typeof(ActionBehaviors), new PropertyMetadata(null, OnActionChanged));

    public static object? GetActionWithParameter(DependencyObject element) => element.GetValue(ActionWithParameterProperty);

    public static void SetActionWithParameter(DependencyObject element, object? value) => element.SetValue(ActionWithParameterProperty, value);

    private static void OnActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ButtonBase button)
        {
            button.Click -= OnClick;
            button.Click += OnClick;
        }
    }

    private static void OnClick(object sender, RoutedEventArgs e)
    {
        var button = (ButtonBase)sender;
        switch (GetActionWithParameter(button))
        {
            case ICommand command when command.CanExecute(button.DataContext):
                command.Execute(button.DataContext);
                break;
            case Delegate action:
                action.DynamicInvoke(button.DataContext);
                break;
        }
    }
}

/// <summary>What a drag-and-drop target accepts; Invalid marks a target that takes nothing.</summary>
public enum DragAndDropTargetType
{
    None,
    Invalid
}
