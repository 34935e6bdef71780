/*
 * A templated WPF control styled by a default style keyed on its own type, with two bindable
 * dependency properties: a bubble state defaulting to None and an icon-active flag defaulting to
 * false.
 */
using System.Windows;
using System.Windows.Controls;
using BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;

namespace BrareVan.LorbeRel.Shell.Main.Controls;

internal class Bubble : Control
{
    public static readonly DependencyProperty BubbleStateProperty =
        DependencyProperty.Register(
            nameof(BubbleState),
            typeof(BubbleState),
            typeof(Bubble),
            new PropertyMetadata(BubbleState.None));

    public static readonly DependencyProperty IsIconActiveProperty =
        DependencyProperty.Register(
            nameof(IsIconActive),
            typeof(bool),
            typeof(Bubble),
            new PropertyMetadata(false));

    /// <summary>
    /// Without this override the control would fall back to the base Control style, and no template
    /// defined for Bubble would be applied.
    /// </summary>
    static Bubble() => DefaultStyleKeyProperty.OverrideMetadata(
        typeof(Bubble),
        new FrameworkPropertyMetadata(typeof(Bubble)));

    public BubbleState BubbleState
    {
        get => (BubbleState)GetValue(BubbleStateProperty);
        set => SetValue(BubbleStateProperty, value);
    }

    public bool IsIconActive
    {
        get => (bool)GetValue(IsIconActiveProperty);
        set => SetValue(IsIconActiveProperty, value);
    }
}
