/*
 * Fades a UI element's opacity when an attached XAML behaviour trigger fires. Dependency
 * properties set the direction, duration, start delay and which element to fade. Invoke resolves
 * the target, then animates Opacity from its current value to 0 or 1.
 */
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Xaml.Behaviors;

namespace RalsaFen.Animations.Behaviours;

public class FadeAction : TriggerAction<UIElement>
{
    /// <summary>
    /// With no metadata default this starts as FadeIn, the enum's zero value.
    /// </summary>
    public static readonly DependencyProperty FadeDirectionProperty =
        DependencyProperty.Register(nameof(FadeDirection), typeof(Direction), typeof(FadeAction));

    public Direction FadeDirection
    {
        get => (Direction)GetValue(FadeDirectionProperty);
        set => SetValue(FadeDirectionProperty, value);
    }

    public static readonly DependencyProperty TargetElementProperty =
        DependencyProperty.Register(nameof(TargetElement), typeof(UIElement), typeof(FadeAction));

    public UIElement TargetElement
    {
        get => (UIElement)GetValue(TargetElementProperty);
        set => SetValue(TargetElementProperty, value);
    }

    public static readonly DependencyProperty TargetNameProperty =
        DependencyProperty.Register(nameof(TargetName), typeof(string), typeof(FadeAction));

    public string TargetName
    {
        get => (string)GetValue(TargetNameProperty);
        set => SetValue(TargetNameProperty, value);
    }

    /// <summary>
    /// Fade length in seconds, so the default gives a half-second fade.
    /// </summary>
    public static readonly DependencyProperty DurationProperty =
        DependencyProperty.Register(nameof(Duration), typeof(double), typeof(FadeAction),
            new PropertyMetadata(0.5));

    public double Duration
    {
        get => (double)GetValue(DurationProperty);
        set => SetValue(DurationProperty, value);
    }

    public static readonly DependencyProperty SearchParentProperty =
        DependencyProperty.Register(nameof(SearchParent), typeof(bool), typeof(FadeAction),
            new PropertyMetadata(false));

    public bool SearchParent
    {
        get => (bool)GetValue(SearchParentProperty);
        set => SetValue(SearchParentProperty, value);
    }

    /// <summary>
    /// Seconds to wait after the trigger before fading; it becomes the animation's BeginTime.
    /// </summary>
    public static readonly DependencyProperty StartDelayProperty =
        DependencyProperty.Register(nameof(StartDelay), typeof(double), typeof(FadeAction),
            new PropertyMetadata(0.0));

    public double StartDelay
    {
        get => (double)GetValue(StartDelayProperty);
        set => SetValue(StartDelayProperty, value);
    }

    private const double ZeroOpacity = 0.0;
    private const double FullOpacity = 1.0;

    protected override void Invoke(object parameter)
    {
        // An explicit TargetElement wins, then a lookup by TargetName, then the element the action
        // is attached to.
        var target = TargetElement ?? GetParent() ?? AssociatedObject;

        if (target == null)
            return;

        // Starting from the current opacity lets an interrupting fade continue smoothly, e.g. a
        // fade-out triggered at 0.6 runs from 0.6 to 0.
        var fade = new DoubleAnimation
        {
            From = target.Opacity,
            To = FadeDirection == Direction.FadeOut ? ZeroOpacity : FullOpacity,
            Duration = TimeSpan.FromSeconds(Duration),
            BeginTime = TimeSpan.FromSeconds(StartDelay),
            FillBehavior = FillBehavior.HoldEnd
        };

        // HoldEnd keeps the final opacity after the animation ends, and BeginAnimation replaces
        // any animation already running on Opacity.
        target.BeginAnimation(UIElement.OpacityProperty, fade);
    }

    /// <summary>
    /// SearchParent hands the name to XamlTraversalHelper.FindAncestorByName; otherwise FindName
    /// searches the associated element's name scope, and a result that isn't a UIElement counts as
    /// not found.
    /// </summary>
    private UIElement GetParent()
    {
        return SearchParent
            ? XamlTraversalHelper.FindAncestorByName(AssociatedObject, TargetName)
            : (AssociatedObject as FrameworkElement)?.FindName(TargetName) as UIElement;
    }
}

public enum Direction
{
    FadeIn,
    FadeOut
}
