/*
 * Cycles through the objects in ListOfSlides by writing one at a time to CurrentSlide. Timers run
 * only while the control is visible. Becoming visible starts an optional one-shot delay and then a
 * repeating timer of Duration milliseconds, and hiding disposes both timers. Timer callbacks
 * arrive off the UI thread, so every slide change and timer setup goes through the Dispatcher.
 * Coercion keeps InitialDelay a uint and holds Duration at 600 ms or more.
 */
using System;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls;

public class Slides : Control
{
    private const uint DefaultDelay = 0;
    /// <summary>
    /// Lower bound that CoerceDurationCallback applies to Duration.
    /// </summary>
    private const uint SmallestDuration = 600;
    private const uint DefaultDuration = 1000;

    /// <summary>
    /// Index of the slide to show next, not of the one on screen. SetCurrentSlide advances it after
    /// each show.
    /// </summary>
    private int _currentSlideIndex;
    /// <summary>
    /// Both timers start as instances, so DisposeTimer can run on a hide before StartTimer has ever
    /// created real timers.
    /// </summary>
    private Timer _delayTimer = new Timer();
    private Timer _durationTimer = new Timer();

    public static readonly DependencyProperty InitialDelayProperty =
        DependencyProperty.Register(
            "InitialDelay",
            typeof(uint),
            typeof(Slides),
            new PropertyMetadata(
                DefaultDelay, (_, _) => { }, CoerceDelayCallback));

    public static readonly DependencyProperty DurationProperty = DependencyProperty.Register(
        "Duration",
        typeof(uint),
        typeof(Slides),
        new PropertyMetadata(
            DefaultDuration, (_, _) => { }, CoerceDurationCallback));

    public static readonly DependencyProperty ListOfSlidesProperty = DependencyProperty.Register(
        "ListOfSlides", typeof(object[]), typeof(Slides), new PropertyMetadata(null));

    public static readonly DependencyProperty CurrentSlideProperty = DependencyProperty.Register(
        "CurrentSlide", typeof(object), typeof(Slides), new PropertyMetadata(null));

    static Slides()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Slides),
            new FrameworkPropertyMetadata(typeof(Slides)));
    }

    public Slides()
    {
        // Visibility drives the timers; see OnIsVisiblePropertyChanged.
        IsVisibleChanged += OnIsVisiblePropertyChanged;
    }

    public uint Duration
    {
        get => (uint)GetValue(DurationProperty);
        set => SetValue(DurationProperty, value);
    }

    public uint InitialDelay
    {
        get => (uint)GetValue(InitialDelayProperty);
        set => SetValue(InitialDelayProperty, value);
    }

    public object[] ListOfSlides
    {
        get => (object[])GetValue(ListOfSlidesProperty);
        set => SetValue(ListOfSlidesProperty, value);
    }

    public object CurrentSlide
    {
        get => GetValue(CurrentSlideProperty);
        set => SetValue(CurrentSlideProperty, value);
    }

    /// <summary>
    /// Shows the first slide at initialization. If ListOfSlides is null or empty here, nothing
    /// is shown until a later switch finds slides.
    /// </summary>
    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);

        SetCurrentSlide();
    }

    private static object CoerceDelayCallback(DependencyObject d, object baseValue)
    {
        // Any base value that is not a uint becomes 0, which means no delay.
        var value = 0U;
        if (baseValue is uint delay)
        {
            value = delay;
        }

        return value;
    }

    private static object CoerceDurationCallback(DependencyObject d, object baseValue)
    {
        // Values below the minimum are raised to it: 250 becomes 600, while 1500 stays 1500. A
        // value that is not a uint also becomes 600.
        var value = SmallestDuration;
        if (baseValue is uint duration)
        {
            value = duration < SmallestDuration ? SmallestDuration : duration;
        }

        return value;
    }

    private void OnIsVisiblePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is bool isVisible)
        {
            if (isVisible)
            {
                StartTimer();
            }
            else
            {
                DisposeTimer();
            }
        }
    }

    private void StartTimer()
    {
        Dispatcher.Invoke(() =>
        {
            // A System.Timers.Timer rejects a zero interval, so a zero delay skips the one-shot
            // timer. In that case the first change comes only after Duration elapses.
            if (InitialDelay > 0)
            {
                _delayTimer = new Timer(InitialDelay);
                _delayTimer.Elapsed += OnDelayElapsed;
                // One shot: OnDelayElapsed fires once and then hands over to the repeating
                // duration timer.
                _delayTimer.AutoReset = false;
                _delayTimer.Enabled = true;

                return;
            }
            
            SetDurationTimer();
        });
    }

    private void DisposeTimer()
    {
        _durationTimer.Dispose();
        _delayTimer.Dispose();
    }

    private void SetCurrentSlide()
    {
        if (ListOfSlides == null || ListOfSlides.Length == 0)
        {
            return;
        }

        // Resets the index if ListOfSlides was replaced by a shorter array since the last change.
        if (_currentSlideIndex >= ListOfSlides.Length)
        {
            _currentSlideIndex = 0;
        }

        CurrentSlide = ListOfSlides[_currentSlideIndex];

        // Wraps around. With 3 slides, index 0 shows slide 0 and moves to 1, and index 2 shows
        // slide 2 and returns to 0.
        if (ListOfSlides.Length > _currentSlideIndex + 1)
        {
            _currentSlideIndex += 1;
        }
        else
        {
            _currentSlideIndex = 0;
        }
    }

    private void OnDurationElapsed(object? source, ElapsedEventArgs e)
    {
        // Elapsed fires on a thread-pool thread, and dependency properties may only be touched on
        // the control's own thread.
        Dispatcher.Invoke(SetCurrentSlide);
    }

    private void OnDelayElapsed(object? source, ElapsedEventArgs e)
    {
        // Shows the next slide at the end of the delay, then starts the repeating timer for the
        // slides after it.
        Dispatcher.Invoke(SetCurrentSlide);
        Dispatcher.Invoke(SetDurationTimer);
    }

    private void SetDurationTimer()
    {
        // The interval is in milliseconds and, after coercion, is never below 600.
        _durationTimer = new Timer(Duration);
        _durationTimer.Elapsed += OnDurationElapsed;
        _durationTimer.AutoReset = true;
        _durationTimer.Enabled = true;
    }
}
