/*
 * Animates a stroke dash array: on each tick it builds a two-entry DoubleCollection whose dash
 * length moves linearly between From and To while the gap stays at Gap.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace RalsaFen.Controls.Controls.Animations;

public class DashArrayAnimation : AnimationTimeline
{
    public static readonly DependencyProperty FromProperty = DependencyProperty.Register(nameof(From), typeof(double), typeof(DashArrayAnimation));
    public static readonly DependencyProperty GapProperty = DependencyProperty.Register(nameof(Gap), typeof(double), typeof(DashArrayAnimation));
    public static readonly DependencyProperty ToProperty = DependencyProperty.Register(nameof(To), typeof(double), typeof(DashArrayAnimation));

    public double From
    {
        get => (double)GetValue(FromProperty);
        set => SetValue(FromProperty, value);
    }

    public double To
    {
        get => (double)GetValue(ToProperty);
        set => SetValue(ToProperty, value);
    }

    public double Gap
    {
        get => (double)GetValue(GapProperty);
        set => SetValue(GapProperty, value);
    }

    public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
    {
        // With progress p from 0 to 1 (missing progress counts as 0), both branches give From at
        // p=0 and To at p=1; e.g. From 10, To 2, p 0.25 gives 0.75*8+2 = 8.
        var start = From > To
            ? ((1 - animationClock.CurrentProgress.GetValueOrDefault()) * (From - To)) + To
            : ((animationClock.CurrentProgress.GetValueOrDefault()) * (To - From)) + From;

        // A new collection is built on every call, dash length first, then the gap.
        var doubleCollection = new DoubleCollection();
        doubleCollection.Add(start);
        doubleCollection.Add(Gap);

        return doubleCollection;
    }

    /// <summary>
    /// Freezable cloning calls this to get an instance of the derived type.
    /// </summary>
    protected override Freezable CreateInstanceCore()
    {
        return new DashArrayAnimation();
    }

    public override System.Type TargetPropertyType
    {
        get
        {
            return typeof(DoubleCollection);
        }
    }
}
