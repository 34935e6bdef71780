/*
 * WPF control that exposes a primary text, a secondary text and a text style as dependency
 * properties, so a control template and styles can bind to them. The CLR properties only wrap
 * GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.Controls;

internal class BulletPoint : Control
{
    /// <summary>
    /// Empty metadata means the default value is null until a binding or setter supplies text.
    /// </summary>
    public static readonly DependencyProperty PrimaryTextProperty = DependencyProperty.Register(
        nameof(PrimaryText),
        typeof(string),
        typeof(BulletPoint),
        new PropertyMetadata());

    public static readonly DependencyProperty SecondaryTextProperty = DependencyProperty.Register(
        nameof(SecondaryText),
        typeof(string),
        typeof(BulletPoint),
        new PropertyMetadata());

    public static readonly DependencyProperty TextStyleProperty = DependencyProperty.Register(
        nameof(TextStyle),
        typeof(Style),
        typeof(BulletPoint),
        new PropertyMetadata(default(Style)));

    /// <summary>
    /// XAML and bindings set the dependency property directly without calling these accessors, so
    /// logic placed in them would not run.
    /// </summary>
    public Style TextStyle
    {
        get => (Style)GetValue(TextStyleProperty);
        set => SetValue(TextStyleProperty, value);
    }

    public string PrimaryText
    {
        get => (string)GetValue(PrimaryTextProperty);
        set => SetValue(PrimaryTextProperty, value);
    }

    public string SecondaryText
    {
        get => (string)GetValue(SecondaryTextProperty);
        set => SetValue(SecondaryTextProperty, value);
    }
}
