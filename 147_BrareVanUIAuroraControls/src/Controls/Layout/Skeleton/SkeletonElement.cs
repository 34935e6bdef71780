/*
 * Drives a placeholder pulse. Every SkeletonElement with IsPulsing set registers with the static
 * SkeletonPulse through its own SkeletonPulseSubscription. SkeletonPulse animates one shared
 * SolidColorBrush between two theme colors. An element is counted only while it is enabled, loaded
 * and visible. The animation runs while the count is above zero and is cleared when it drops to
 * zero. Theme changes restart the animation with colors looked up again.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Skeleton
{
    public class SkeletonElement : Control
    {
        public static readonly DependencyProperty IsPulsingProperty =
            DependencyProperty.Register(
                nameof(IsPulsing),
                typeof(bool),
                typeof(SkeletonElement),
                new PropertyMetadata(false, OnIsPulsingChanged));

        public static readonly DependencyProperty VariantProperty =
            DependencyProperty.Register(
                nameof(Variant),
                typeof(SkeletonVariant),
                typeof(SkeletonElement),
                new PropertyMetadata());

        /// <summary>
        /// Created in the constructor so its Loaded, Unloaded and IsVisibleChanged handlers are
        /// attached before the element enters the tree.
        /// </summary>
        private readonly SkeletonPulseSubscription _pulseSubscription;

        static SkeletonElement()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SkeletonElement), new FrameworkPropertyMetadata(typeof(SkeletonElement)));
        }

        public SkeletonElement()
        {
            _pulseSubscription = new SkeletonPulseSubscription(this);
        }

        public bool IsPulsing
        {
            get => (bool)GetValue(IsPulsingProperty);
            set => SetValue(IsPulsingProperty, value);
        }

        public SkeletonVariant Variant
        {
            get => (SkeletonVariant)GetValue(VariantProperty);
            set => SetValue(VariantProperty, value);
        }

        /// <summary>
        /// Only forwards the new value; the subscription decides whether the element is counted.
        /// </summary>
        private static void OnIsPulsingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (SkeletonElement)d;
            element._pulseSubscription.IsEnabled = (bool)e.NewValue;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class SkeletonPulse
    {
        private const string StartBrushKey = "BgSkeletonStart";
        private const string EndBrushKey = "BgSkeletonEnd";
        private static readonly Duration PulseDuration = new Duration(TimeSpan.FromSeconds(0.8));

        /// <summary>
        /// Number of currently counted elements; Unsubscribe keeps it from going below zero.
        /// </summary>
        private static int _subscriberCount;
        private static bool _isAnimating;
        /// <summary>
        /// Held weakly so this static field does not keep a removed element alive. It is used only
        /// to resolve colors when there is no Application.
        /// </summary>
        private static WeakReference<FrameworkElement>? _lastSubscriber;

        static SkeletonPulse()
        {
            Theming.ThemeProvider.ThemeChanged += OnThemeChanged;
        }

        public static System.Windows.Media.SolidColorBrush Brush { get; } =
            new(System.Windows.Media.Colors.Transparent);

        internal static void Subscribe(FrameworkElement element)
        {
            // SkeletonPulseSubscription ensures an element calls this at most once before its
            // matching Unsubscribe.
            _subscriberCount++;
            _lastSubscriber = new WeakReference<FrameworkElement>(element);
            if (!_isAnimating)
            {
                StartAnimation();
            }
        }

        internal static void Unsubscribe()
        {
            if (_subscriberCount == 0)
            {
                return;
            }

            _subscriberCount--;
            if (_subscriberCount == 0)
            {
                StopAnimation();
            }
        }

        private static void OnThemeChanged(object? sender, System.EventArgs e)
        {
            // Restarts even while running, because BeginAnimation replaces the current animation
            // and the brush picks up the new theme's colors.
            if (_subscriberCount > 0)
            {
                StartAnimation();
            }
        }

        private static void StartAnimation()
        {
            var startColor = FindColor(StartBrushKey);
            var endColor = FindColor(EndBrushKey);

            // Without a start color the brush stays unanimated. _isAnimating stays false, so the
            // next Subscribe tries again.
            if (!startColor.HasValue)
            {
                StopAnimation();
                return;
            }

            // Set before the end-color check so that a theme with only a start color still shows
            // that color steadily.
            Brush.Color = startColor.Value;

            if (!endColor.HasValue)
            {
                StopAnimation();
                return;
            }

            var animation = new System.Windows.Media.Animation.ColorAnimation
            {
                From = startColor,
                To = endColor,
                Duration = PulseDuration,
                EasingFunction = new System.Windows.Media.Animation.SineEase
                {
                    EasingMode = System.Windows.Media.Animation.EasingMode.EaseInOut,
                },
                AutoReverse = true,
                RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever,
            };

            animation.Freeze();
            // Pulses from start to end and back, 0.8 s each way, forever.
            Brush.BeginAnimation(System.Windows.Media.SolidColorBrush.ColorProperty, animation);
            _isAnimating = true;
        }

        private static void StopAnimation()
        {
            // Passing null removes the animation, so Color falls back to its base value: the last
            // start color set, or Transparent if none was found.
            Brush.BeginAnimation(System.Windows.Media.SolidColorBrush.ColorProperty, null);
            _isAnimating = false;
        }

        private static System.Windows.Media.Color? FindColor(string key)
        {
            object? resource = null;
            // Application resources come first; the last subscriber's lookup covers hosts without
            // an Application object.
            if (Application.Current is not null)
            {
                resource = Application.Current.TryFindResource(key);
            }
            else if (_lastSubscriber is not null && _lastSubscriber.TryGetTarget(out var last))
            {
                resource = last.TryFindResource(key);
            }

            // Only SolidColorBrush resources count; a missing key or another brush type yields
            // null.
            return (resource as System.Windows.Media.SolidColorBrush)?.Color;
        }
    }

    internal sealed class SkeletonPulseSubscription
    {
        private readonly FrameworkElement _element;

        private bool _isEnabled;
        /// <summary>
        /// Update runs on every Loaded and visibility event. SetSubscribed calls into SkeletonPulse
        /// only when this flag flips, so an element is never counted twice.
        /// </summary>
        private bool _isSubscribed;

        public SkeletonPulseSubscription(FrameworkElement element)
        {
            _element = element;
            _element.Loaded += OnLoaded;
            _element.Unloaded += OnUnloaded;
            _element.IsVisibleChanged += OnIsVisibleChanged;
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                Update();
            }
        }

        public void Detach()
        {
            _element.Loaded -= OnLoaded;
            _element.Unloaded -= OnUnloaded;
            _element.IsVisibleChanged -= OnIsVisibleChanged;
            SetSubscribed(false);
        }

        private void OnLoaded(object sender, RoutedEventArgs e) => Update();

        /// <summary>
        /// Unloading drops the count even while enabled, and a later Loaded adds it back through
        /// Update.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e) => SetSubscribed(false);

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) => Update();

        /// <summary>
        /// A pulsing element that becomes hidden leaves the count and rejoins when it shows again.
        /// </summary>
        private void Update() => SetSubscribed(_isEnabled && _element.IsLoaded && _element.IsVisible);

        private void SetSubscribed(bool subscribe)
        {
            if (_isSubscribed == subscribe)
            {
                return;
            }

            _isSubscribed = subscribe;
            if (subscribe)
            {
                SkeletonPulse.Subscribe(_element);
            }
            else
            {
                SkeletonPulse.Unsubscribe();
            }
        }
    }
}
