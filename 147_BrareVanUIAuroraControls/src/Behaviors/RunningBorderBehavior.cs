/*
 * Runs a highlight round an element's border while the attached IsRunning flag is true, by pairing
 * the element with a private Runner kept in an attached property. The Runner adds a
 * RunningBorderAdorner to the adorner layer and starts a storyboard that animates the private Time
 * property. Each change of Time calls Tick, which turns elapsed time into a lap fraction and a
 * fade intensity and passes both to the adorner. Turning IsRunning off fades the highlight out
 * over 400 ms before the adorner is removed. Where CanRun refuses, the adorner shows a still ring
 * instead.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Behaviors;

/// <summary>
/// Attached behavior that, while <see cref="IsRunningProperty"/> is set, draws a highlight that
/// keeps travelling round an element's border
/// </summary>
public static class RunningBorderBehavior
{
    public static readonly DependencyProperty IsRunningProperty = DependencyProperty.RegisterAttached(
        "IsRunning",
        typeof(bool),
        typeof(RunningBorderBehavior),
        new PropertyMetadata(false, OnIsRunningChanged));

    /// <summary>
    /// Overrides the corner radius detected from the element's visual tree
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached(
        "CornerRadius",
        typeof(CornerRadius),
        typeof(RunningBorderBehavior),
        new PropertyMetadata(new CornerRadius(), OnCornerRadiusChanged));

    // Driven by the clock storyboard in each frame
    private static readonly DependencyProperty TimeProperty = DependencyProperty.RegisterAttached(
        "Time",
        typeof(double),
        typeof(RunningBorderBehavior),
        new PropertyMetadata(0.0, OnTimeChanged));

    private static readonly DependencyProperty RunnerProperty = DependencyProperty.RegisterAttached(
        "Runner",
        typeof(Runner),
        typeof(RunningBorderBehavior));

    /// <summary>
    /// The clock behind the motion: one cycle lasts a day and repeats forever
    /// </summary>
    private static readonly TimeSpan ClockCycle = TimeSpan.FromDays(1);

    private static readonly TimeSpan FadeDuration = TimeSpan.FromMilliseconds(400);

    private const int FrameRate = 30;

    /// <summary>
    /// The time for the highlight to go once round the border, set by its perimeter
    /// </summary>
    internal static TimeSpan GetLapDuration(Size size)
    {
        // A 200 by 100 border has perimeter 600 and takes 2 s, 300 by 200 gives 1000 and takes 4
        // s, and anything above 1800 takes 12 s.
        double perimeter = 2 * (size.Width + size.Height);

        return perimeter switch
        {
            <= 0.60 * 1000 => TimeSpan.FromSeconds(2),
            <= 1.20 * 1000 => TimeSpan.FromSeconds(4),
            <= 1.80 * 1000 => TimeSpan.FromSeconds(6),
            _ => TimeSpan.FromSeconds(12),
        };
    }

    public static bool GetIsRunning(DependencyObject dependencyObject) =>
        (bool)dependencyObject.GetValue(IsRunningProperty);

    public static void SetIsRunning(DependencyObject dependencyObject, bool value) =>
        dependencyObject.SetValue(IsRunningProperty, value);

    public static CornerRadius GetCornerRadius(DependencyObject dependencyObject) =>
        (CornerRadius)dependencyObject.GetValue(CornerRadiusProperty);

    public static void SetCornerRadius(DependencyObject dependencyObject, CornerRadius value) =>
        dependencyObject.SetValue(CornerRadiusProperty, value);

    /// <summary>
    /// Null unless the attached CornerRadius was set somewhere, so the adorner then searches the
    /// visual tree for a radius.
    /// </summary>
    private static CornerRadius? GetCornerRadiusIfSet(DependencyObject dependencyObject) =>
        DependencyPropertyHelper.GetValueSource(dependencyObject, CornerRadiusProperty).BaseValueSource
            != BaseValueSource.Default
            ? GetCornerRadius(dependencyObject)
            : null;

    private static bool CanRun(Visual element)
    {
        // Requires client-area animation, a local session, a render tier above zero (the tier sits
        // in the high word) and hardware rendering for both the process and the element's window.
        if (SystemParameters.ClientAreaAnimation &&
            !SystemParameters.IsRemoteSession &&
            RenderCapability.Tier >> 16 != 0 &&
            RenderOptions.ProcessRenderMode != RenderMode.SoftwareOnly)
        {
            return !(PresentationSource.FromVisual(element) is HwndSource
            {
                CompositionTarget: { RenderMode: RenderMode.SoftwareOnly },
            });
        }

        return false;
    }

    private static void OnIsRunningChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (dependencyObject is not FrameworkElement element)
        {
            return;
        }

        // A Runner is created only when the flag first turns true. After that it stays attached
        // and is reused.
        if (element.GetValue(RunnerProperty) is not Runner runner)
        {
            if (e.NewValue is not true)
            {
                return;
            }

            runner = new Runner(element);
            element.SetValue(RunnerProperty, runner);
        }

        runner.Update();
    }

    private static void OnCornerRadiusChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        (dependencyObject.GetValue(RunnerProperty) as Runner)?.ApplyCornerRadius();
    }

    private static void OnTimeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        (dependencyObject.GetValue(RunnerProperty) as Runner)?.Tick((double)e.NewValue);
    }

    /// <summary>
    /// Moves between three states through Show, Hide and FadeTo: no adorner, an adorner with the
    /// clock ticking, and a still adorner with no clock.
    /// </summary>
    private sealed class Runner
    {
        private readonly FrameworkElement _element;

        private readonly Storyboard _clock;

        private AdornerLayer? _layer;

        private RunningBorderAdorner? _adorner;

        // True while the clock drives the highlight
        private bool _isTicking;

        private double _time;

        // The current lap and where it began. Kept so that a change of the border size, which
        // carries the lap to a new length, can hand the highlight that length without moving it
        private TimeSpan _lap;

        private double _lapStart;

        // The clock time, the brightness it left from, and the one it is heading to. The fade
        // in eases out; the fade out eases in
        private double _fadeStartTime;

        private double _fadeFrom;

        private double _fadeTo;

        public Runner(FrameworkElement element)
        {
            _element = element;

            _clock = new Storyboard
            {
                Children =
                {
                    new DoubleAnimation(0, ClockCycle.TotalSeconds, new Duration(ClockCycle))
                    {
                        RepeatBehavior = RepeatBehavior.Forever,
                    },
                },
            };

            Storyboard.SetTargetProperty(_clock.Children[0], new PropertyPath(TimeProperty));
            // Caps the clock at 30 frames per second, which limits how often Tick runs.
            Timeline.SetDesiredFrameRate(_clock, FrameRate);

            _element.IsVisibleChanged += OnIsVisibleChanged;
        }

        public void Update()
        {
            bool isRunning = GetIsRunning(_element);

            if (_adorner is null)
            {
                if (isRunning && _element.IsVisible)
                {
                    Show();
                }

                return;
            }

            // A hidden element, or a switch-off with no clock running, is removed at once. While
            // ticking, a switch-off fades to 0 and Tick removes the adorner at the end, and a
            // switch-on during a fade-out fades back to 1.
            if (!_element.IsVisible || (!isRunning && !_isTicking))
            {
                Hide();
            }
            else if (_isTicking)
            {
                FadeTo(isRunning ? 1 : 0);
            }
        }

        public void ApplyCornerRadius()
        {
            if (_adorner is not null)
            {
                _adorner.CornerRadius = GetCornerRadiusIfSet(_element);
            }
        }

        public void Tick(double time)
        {
            if (!_isTicking || _adorner is null)
            {
                return;
            }

            // The clock wrapped at the end of its cycle, so the fade start moves back one cycle to
            // keep _time - _fadeStartTime continuous.
            if (time < _time)
            {
                _fadeStartTime -= ClockCycle.TotalSeconds;
            }

            _time = time;

            KeepPace();

            double intensity = GetIntensity();
            // With _lapStart 0.5, time 3 s and a 4 s lap, position is 1.25 and the highlight goes
            // to 0.25. The 86400 s cycle divides evenly by every lap length, so the clock wrap
            // does not move it.
            double position = _lapStart + time / _lap.TotalSeconds;
            _adorner.ShowHighlight(position - Math.Floor(position), intensity);

            // A fade-out that has reached zero tears down both the clock and the adorner.
            if (_fadeTo <= 0 && intensity <= 0)
            {
                Hide();
            }
        }

        private void Show()
        {
            AdornerLayer? layer = AdornerLayer.GetAdornerLayer(_element);
            // With no adorner layer nothing is shown, and a later visibility or flag change tries
            // again.
            if (layer is null)
            {
                return;
            }

            _layer = layer;
            _adorner = new RunningBorderAdorner(_element)
            {
                CornerRadius = GetCornerRadiusIfSet(_element),
            };
            _layer.Add(_adorner);

            SystemParameters.StaticPropertyChanged += OnSystemParametersChanged;

            // The still ring leaves _isTicking false, so Tick ignores it and Update removes it
            // only on hide or switch-off.
            if (!CanRun(_element))
            {
                _adorner.ShowStill();
                return;
            }

            // The fade begins at brightness 0 at clock time 0 and heads to 1.
            _time = 0;
            _lap = GetLapDuration(_element.RenderSize);
            _lapStart = 0;

            _fadeStartTime = 0;
            _fadeFrom = 0;
            _fadeTo = 1;

            _isTicking = true;
            // SnapshotAndReplace replaces any clock already animating Time here, and
            // isControllable allows the later Remove.
            _clock.Begin(_element, HandoffBehavior.SnapshotAndReplace, isControllable: true);

            WindowAnimationPauser.SetCodeStoryboard(_element, _clock);
        }

        private void Hide()
        {
            // Balances the subscription made in Show.
            SystemParameters.StaticPropertyChanged -= OnSystemParametersChanged;

            if (_isTicking)
            {
                _isTicking = false;
                _clock.Remove(_element);
                _element.ClearValue(WindowAnimationPauser.CodeStoryboardProperty);
            }

            if (_adorner is not null)
            {
                _layer?.Remove(_adorner);
                _layer = null;
                _adorner = null;
            }
        }

        private void FadeTo(double intensity)
        {
            if (intensity == _fadeTo)
            {
                return;
            }

            // Starts from the brightness reached so far, so reversing in the middle of a fade does
            // not jump.
            _fadeFrom = GetIntensity();
            _fadeTo = intensity;
            _fadeStartTime = _time;
        }

        private double GetIntensity()
        {
            const double power = 3;

            double completed = Math.Clamp((_time - _fadeStartTime) / FadeDuration.TotalSeconds, 0, 1);

            // Halfway through, completed 0.5 eases to 1 - 0.125 = 0.875 on a fade-in. On a
            // fade-out from 1 it eases to 0.125, which leaves 0.875.
            double eased = _fadeTo > _fadeFrom
                ? 1 - Math.Pow(1 - completed, power)
                : Math.Pow(completed, power);

            return _fadeFrom + (_fadeTo - _fadeFrom) * eased;
        }

        // A re-layout that changes the length keeps the highlight over its border, in the part of
        // the border it is in, instead of starting it again from the seam
        private void KeepPace()
        {
            TimeSpan lap = GetLapDuration(_element.RenderSize);
            if (lap == _lap)
            {
                return;
            }

            double position = _lapStart + _time / _lap.TotalSeconds;
            // Picks the lap start that gives the same fraction at the current time under the new
            // lap. At 10 s with lapStart 0 and a 4 s lap the position is 2.5. A new 6 s lap gives
            // lapStart 0.5 - 10/6, and that puts the highlight back at 0.5.
            _lapStart = position - Math.Floor(position) - _time / lap.TotalSeconds;
            _lap = lap;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) => Update();

        // The system settings are read where the adorner is built, so a change under a shown element
        // is acted on by tearing that down and going back through it
        private void OnSystemParametersChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is not (nameof(SystemParameters.ClientAreaAnimation)
                or nameof(SystemParameters.IsRemoteSession)))
            {
                return;
            }

            // Runs later on the element's dispatcher. The adorner is checked only when the
            // callback runs, so an element hidden in between is not rebuilt.
            _element.Dispatcher.InvokeAsync(
                () =>
                {
                    if (_adorner is not null)
                    {
                        Hide();
                        Update();
                    }
                },
                DispatcherPriority.Normal);
        }
    }
}
