using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalsaFen.Controls.Controls.Icons;

/// <summary>Clickable icon drawn from an image source; State picks its status look.</summary>
public class SensitiveIcon : Button
{
    public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register(nameof(IconSource), typeof(ImageSource), typeof(SensitiveIcon));
    public static readonly DependencyProperty StateProperty = DependencyProperty.Register(nameof(State), typeof(State), typeof(SensitiveIcon));

    static SensitiveIcon() => DefaultStyleKeyProperty.OverrideMetadata(typeof(SensitiveIcon), new FrameworkPropertyMetadata(typeof(SensitiveIcon)));

    public ImageSource? IconSource
    {
        get => (ImageSource?)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }

    public State State
    {
        get => (State)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }
}

/// <summary>Icon drawn from an image source inside a double ring.</summary>
public class Double : Control
{
    public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register(nameof(IconSource), typeof(ImageSource), typeof(Double));

    static Double() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Double), new FrameworkPropertyMetadata(typeof(Double)));

    public ImageSource? IconSource
    {
        get => (ImageSource?)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }
}

/// <summary>Image of an animation; IsAnimated false shows it still.</summary>
public class Gif : Image
{
    public static readonly DependencyProperty IsAnimatedProperty = DependencyProperty.Register(nameof(IsAnimated), typeof(bool), typeof(Gif), new PropertyMetadata(true));

    public bool IsAnimated
    {
        get => (bool)GetValue(IsAnimatedProperty);
        set => SetValue(IsAnimatedProperty, value);
    }
}
