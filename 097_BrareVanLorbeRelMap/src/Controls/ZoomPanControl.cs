/*
 * Wraps a SharpVectors zoom-pan host found in the control template and drives it with wheel
 * zooming, left-button drag panning, and zoom and pan calls made from code, some of them animated.
 * OnApplyTemplate finds the host and the content element. Mouse handlers are attached weakly, and
 * only while IsManipulationByMouseEnabled is true. Each public operation takes _asyncLock before
 * touching the host, and three of the animated ones keep holding it for the length of the
 * animation. Drag panning is a sequence over shared fields: StartPanning records the press point
 * and mode, Pan reads them, and StopPanning resets them.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Map.Controls.Models;
using SvgZoomPanControl = SharpVectors.Runtime.ZoomPanControl;
using System.Windows.Controls;
namespace BrareVan.LorbeRel.Map.Controls;

internal class ZoomPanControl : ContentControl
{
    /// <summary>
    /// Default 1; Zoom falls back to it only when there is no host.
    /// </summary>
    public static readonly DependencyProperty MinScaleProperty =
        DependencyProperty.Register("MinScale", typeof(double), typeof(ZoomPanControl),
            new PropertyMetadata(1.0));

    public static readonly DependencyProperty MaxScaleProperty =
        DependencyProperty.Register("MaxScale", typeof(double), typeof(ZoomPanControl),
            new PropertyMetadata(10.0));

    /// <summary>
    /// Scale change per wheel event is ZoomChange divided by SmoothingConstant. With no registered
    /// default it is 0.0, so wheel zooming leaves the scale unchanged until this is set.
    /// </summary>
    public static readonly DependencyProperty ZoomChangeProperty =
        DependencyProperty.Register("ZoomChange", typeof(double), typeof(ZoomPanControl));

    /// <summary>
    /// Set only from OnApplyTemplate through the private setter. It is null until a template
    /// containing a SharpVectors ZoomPanControl named ZoomPanHost is applied.
    /// </summary>
    public static readonly DependencyProperty ZoomPanHostProperty = DependencyProperty.Register("ZoomPanHost",
        typeof(SvgZoomPanControl),
        typeof(ZoomPanControl));

    /// <summary>
    /// Seconds; AnimatedPanToPoint copies it into the host's AnimationDuration and then waits that
    /// long. The default 0 makes the wait end at once.
    /// </summary>
    public static readonly DependencyProperty PanAnimationDurationProperty =
        DependencyProperty.Register("PanAnimationDuration", typeof(double), typeof(ZoomPanControl),
            new PropertyMetadata(0.0));

    public static readonly DependencyProperty ContentScaleProperty =
        DependencyProperty.Register("ContentScale", typeof(double), typeof(ZoomPanControl));

    public static readonly DependencyProperty LoggerProperty = DependencyProperty.Register("Logger",
        typeof(ILogger),
        typeof(ZoomPanControl), new PropertyMetadata(null));

    /// <summary>
    /// Changing this re-wires the host's mouse handlers through the changed callback. The default
    /// false means there is no mouse interaction until it is enabled.
    /// </summary>
    public static readonly DependencyProperty IsManipulationByMouseEnabledProperty =
        DependencyProperty.Register("IsManipulationByMouseEnabled",
            typeof(bool),
            typeof(ZoomPanControl), new PropertyMetadata(false, IsManipulationByMouseEnabledPropertyChangedCallback));

    /// <summary>
    /// Seconds, applied to the host before each of the three zoom animations starts.
    /// </summary>
    public static readonly DependencyProperty ZoomAnimationDurationProperty =
        DependencyProperty.Register("ZoomAnimationDuration", typeof(double), typeof(ZoomPanControl),
            new PropertyMetadata(0.0));

    /// <summary>
    /// Taken at the start of every public zoom and pan method and released when that method's using
    /// scope ends. Methods that await Task.Delay keep it held until the delay finishes.
    /// </summary>
    private readonly AsyncLock _asyncLock = new();
    private const string ZoomPanHostName = "ZoomPanHost";
    private const string ContentHostName = "ContentHost";
    /// <summary>
    /// Divisor in Zoom, so each wheel event changes the scale by ZoomChange / 3, whatever the size
    /// of the delta.
    /// </summary>
    private const int SmoothingConstant = 3;
    /// <summary>
    /// Shared by StartPanning, Pan, StopPanning and AnimatedZoomAboutPoint; only StopPanning resets
    /// it to None.
    /// </summary>
    private ZoomPanMouseHandlingMode _mouseHandlingMode;
    /// <summary>
    /// Press position in _contentHost coordinates; Pan measures every drag offset from this fixed
    /// point.
    /// </summary>
    private Point _origContentMouseDownPoint;
    private MouseButton _mouseButtonDown;
    private FrameworkElement? _contentHost;

    public double ZoomAnimationDuration
    {
        get => (double)GetValue(ZoomAnimationDurationProperty);
        set => SetValue(ZoomAnimationDurationProperty, value);
    }

    public event EventHandler? TemplateApplied;
    public event EventHandler<DoubleClickEventArgs>? DoubleClicked;
    public ILogger? Logger { get => (ILogger?)GetValue(LoggerProperty); set => SetValue(LoggerProperty, value); }

    public double ContentScale { get => (double)GetValue(ContentScaleProperty); set => SetValue(ContentScaleProperty, value); }
    public double PanAnimationDuration { get => (double)GetValue(PanAnimationDurationProperty); set => SetValue(PanAnimationDurationProperty, value); }

    public SvgZoomPanControl? ZoomPanHost { get => (SvgZoomPanControl?)GetValue(ZoomPanHostProperty); private set => SetValue(ZoomPanHostProperty, value); }

    public double ZoomChange
    {
        get => (double)GetValue(ZoomChangeProperty);
        set => SetValue(ZoomChangeProperty, value);
    }

    public double MinScale
    {
        get => (double)GetValue(MinScaleProperty);
        set => SetValue(MinScaleProperty, value);
    }

    public double MaxScale
    {
        get => (double)GetValue(MaxScaleProperty);
        set => SetValue(MaxScaleProperty, value);
    }

    public bool IsManipulationByMouseEnabled
    {
        get => (bool)GetValue(IsManipulationByMouseEnabledProperty);
        set => SetValue(IsManipulationByMouseEnabledProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Lookup is by template part name. If the part is missing or of another type, ZoomPanHost
        // keeps its previous value and no handlers change.
        if (Template.FindName(ZoomPanHostName, this) is SvgZoomPanControl zoomPanHost)
        {
            ZoomPanHost = zoomPanHost;

            // Removing before adding keeps a repeated template application on the same host from
            // attaching each handler twice.
            UnsubscribeToMouseEvents();
            if (IsManipulationByMouseEnabled)
            {
                SubscribeToMouseEvents();
            }

            // ContentScale is copied to the host only here; this control does not forward later
            // changes to the property.
            ZoomPanHost.ContentScale = ContentScale;
        }

        // Reference element for every GetPosition call, so press, move, wheel and double-click
        // points all share its coordinate space.
        if (Template.FindName(ContentHostName, this) is FrameworkElement contentHost)
        {
            _contentHost = contentHost;
        }

        // Raised even when neither part was found, so listeners cannot assume ZoomPanHost is set.
        TemplateApplied?.Invoke(this, EventArgs.Empty);
    }

    public async Task ZoomToMousePosition(MouseWheelEventArgs e)
    {
        await ZoomToMousePosition(e.Delta, e.GetPosition(_contentHost));
    }

    public async Task ZoomToMousePosition(int delta, Point focusPoint)
    {
        // The lock is held only for the synchronous Zoom call.
        using (await _asyncLock.LockAsync())
        {
            Zoom(focusPoint, delta);
        }
    }

    public async Task ZoomToCenter(double newScale)
    {
        using (await _asyncLock.LockAsync())
        {
            ZoomPanHost?.ZoomTo(newScale);
        }
    }

    public async Task AnimatedZoomAboutPoint(double newScale, Point focusPoint)
    {
        using var theLock = await _asyncLock.LockAsync();
        if (ZoomPanHost != null)
        {
            // The mode stays Zooming until StopPanning runs. Until then Pan ignores moves, and
            // StartPanning captures the mouse for any button.
            _mouseHandlingMode = ZoomPanMouseHandlingMode.Zooming;
            ZoomPanHost.AnimationDuration = ZoomAnimationDuration;
            ZoomPanHost.AnimatedZoomAboutPoint(newScale, focusPoint);

            // Holding the lock for the animation's length makes the next locked call wait until it
            // has played out. The wait uses the host's duration as set just above.
            await Task.Delay(TimeSpan.FromSeconds(ZoomPanHost.AnimationDuration));
        }
    }

    public async Task AnimatedZoomToCenter(double newScale)
    {
        using var theLock = await _asyncLock.LockAsync();
        if (ZoomPanHost != null)
        {
            ZoomPanHost.AnimationDuration = ZoomAnimationDuration;
            ZoomPanHost.AnimatedZoomTo(newScale);

            await Task.Delay(TimeSpan.FromSeconds(ZoomPanHost.AnimationDuration));
        }
    }

    public async Task AnimateZoomPanToPoint(double scale, Point point)
    {
        using var theLock = await _asyncLock.LockAsync();
        if (ZoomPanHost != null)
        {
            ZoomPanHost.AnimationDuration = ZoomAnimationDuration;
            // Unlike the other animated calls, this returns without waiting, so the lock is
            // released while the animation still runs.
            ZoomPanHost.AnimatedZoomAboutPoint(scale, point);
        }
    }

    public async Task ZoomPanToPoint(double scale, Point point)
    {
        using var theLock = await _asyncLock.LockAsync();
        ZoomPanHost?.ZoomAboutPoint(scale, point);
    }

    public async Task AnimatedPanToPoint(Point point)
    {
        using var theLock = await _asyncLock.LockAsync();
        // A target with NaN in either axis is dropped without any log entry.
        if (ZoomPanHost != null && IsPointValid(point))
        {
            Logger?.LogInformation(
                "Attempting to animate from [{contentOffsetX};{contentOffsetY}] to [{pointX};{pointY}]",
                ZoomPanHost.ContentOffsetX, ZoomPanHost.ContentOffsetY, point.X, point.Y);

            // Any NaN current offset is replaced by the target coordinate before the snap, so that
            // axis starts at its end value.
            PreventNaNInZoomPanHost(point);
            ZoomPanHost.AnimationDuration = PanAnimationDuration;
            ZoomPanHost.AnimatedSnapTo(point);

            await Task.Delay(TimeSpan.FromSeconds(ZoomPanHost.AnimationDuration));
        }
    }

    public async Task PanToPoint(Point point)
    {
        using var theLock = await _asyncLock.LockAsync();
        ZoomPanHost?.SnapTo(point);
    }

    public async Task StartPanning(MouseButtonEventArgs e)
    {
        using var theLock = await _asyncLock.LockAsync();

        ZoomPanHost?.Focus();
        _mouseButtonDown = e.ChangedButton;
        _origContentMouseDownPoint = e.GetPosition(_contentHost);

        // Only the left button enters Panning; other buttons record the point but leave the mode
        // as it was.
        if (_mouseButtonDown == MouseButton.Left)
        {
            _mouseHandlingMode = ZoomPanMouseHandlingMode.Panning;
            Mouse.OverrideCursor = Cursors.SizeAll;
        }

        // Capturing the mouse keeps move and up events going to the host if the pointer leaves it
        // mid-drag. Marking the event handled stops the press from routing further.
        if (_mouseHandlingMode != ZoomPanMouseHandlingMode.None)
        {
            ZoomPanHost?.CaptureMouse();
            e.Handled = true;
        }
    }

    public async Task Pan(MouseEventArgs e)
    {
        using var theLock = await _asyncLock.LockAsync();

        if (_mouseHandlingMode == ZoomPanMouseHandlingMode.Panning && ZoomPanHost != null)
        {
            var curContentMousePoint = e.GetPosition(_contentHost);
            // Example: a press at (100, 50) and the pointer now at (110, 45) give an offset of
            // (10, -5), so ContentOffsetX drops by 10 and ContentOffsetY rises by 5.
            Vector dragOffset = curContentMousePoint - _origContentMouseDownPoint;
            ZoomPanHost.ContentOffsetX -= dragOffset.X;
            ZoomPanHost.ContentOffsetY -= dragOffset.Y;
            e.Handled = true;
        }
    }

    public async Task StopPanning(MouseButtonEventArgs e)
    {
        using var theLock = await _asyncLock.LockAsync();
        // Runs for every left-button release, panning or not, and always clears the mode and the
        // cursor override.
        ZoomPanHost?.ReleaseMouseCapture();
        _mouseHandlingMode = ZoomPanMouseHandlingMode.None;
        Mouse.OverrideCursor = null;

        e.Handled = true;
    }

    private void OnZoomPanHostMouseLeftButtonUp(object? sender, MouseButtonEventArgs e)
    {
        // Handlers return void, so they start the async work without awaiting it and hand the task
        // and the logger to SafeIgnore.
        StopPanning(e).SafeIgnore(Logger);
    }

    private void OnZoomPanHostMouseLeftButtonDown(object? sender, MouseButtonEventArgs e)
    {
        StartPanning(e).SafeIgnore(Logger);
    }

    private void OnZoomPanHostMouseDoubleClick(object? sender, MouseButtonEventArgs e)
    {
        // Raised directly, without taking the lock.
        DoubleClicked?.Invoke(this, new DoubleClickEventArgs { MousePosition = e.GetPosition(_contentHost) });
    }

    private void OnZoomPanHostMouseMove(object? sender, MouseEventArgs e)
    {
        Pan(e).SafeIgnore(Logger);
    }

    private void OnZoomPanHostMouseWheel(object? sender, MouseWheelEventArgs e)
    {
        ZoomToMousePosition(e).SafeIgnore(Logger);
        // Set synchronously because the zoom task may still be waiting for the lock when the
        // handler returns, and the flag must be set before routing continues.
        e.Handled = true;
    }

    private void Zoom(Point contentZoomCenter, int wheelMouseDelta)
    {
        if (wheelMouseDelta == 0)
        {
            return;
        }

        // Example: delta 120 with ZoomChange 0.3 gives 36 / 360 = 0.1, and delta -240 gives -72 /
        // 720 = -0.1. Only the sign of the delta matters.
        var smoothStep = (wheelMouseDelta * ZoomChange) / Math.Abs(wheelMouseDelta * SmoothingConstant);
        double? newScale = ZoomPanHost?.ContentScale + smoothStep;

        // newScale is null only when ZoomPanHost is null, and then the next call does nothing, so
        // MinScale never reaches a host here.
        double scale = newScale ?? MinScale;
        ZoomPanHost?.ZoomAboutPoint(scale, contentZoomCenter);
    }

    private bool IsPointValid(Point point)
    {
        // Infinite coordinates pass; only NaN in either axis is rejected.
        return !(double.IsNaN(point.X) || double.IsNaN(point.Y));
    }

    private void PreventNaNInZoomPanHost(Point point)
    {
        // The null-forgiving access throws without a host, so callers must check ZoomPanHost
        // first, as AnimatedPanToPoint does.
        if (double.IsNaN(ZoomPanHost!.ContentOffsetX))
        {
            Logger?.LogError("Adjusting {propertyName} value [{propertyX}] -> [{pointX}]",
                nameof(ZoomPanHost.ContentOffsetX), ZoomPanHost.ContentOffsetX, point.X);
            ZoomPanHost.ContentOffsetX = point.X;
        }

        if (double.IsNaN(ZoomPanHost.ContentOffsetY))
        {
            Logger?.LogError("Adjusting {propertyName} value [{propertyY}] -> [{pointY}]",
                nameof(ZoomPanHost.ContentOffsetY), ZoomPanHost.ContentOffsetY, point.Y);
            ZoomPanHost.ContentOffsetY = point.Y;
        }
    }

    private void UnsubscribeToMouseEvents()
    {
        // Does nothing before a host exists. The event names must match those passed to AddHandler
        // in SubscribeToMouseEvents for removal to take effect.
        if (ZoomPanHost is null)
        {
            return;
        }

        WeakEventManager<SvgZoomPanControl, MouseWheelEventArgs>.RemoveHandler(ZoomPanHost, nameof(ZoomPanHost.MouseWheel), OnZoomPanHostMouseWheel);
        WeakEventManager<SvgZoomPanControl, MouseButtonEventArgs>.RemoveHandler(ZoomPanHost, nameof(ZoomPanHost.MouseLeftButtonDown), OnZoomPanHostMouseLeftButtonDown);
        WeakEventManager<SvgZoomPanControl, MouseButtonEventArgs>.RemoveHandler(ZoomPanHost, nameof(ZoomPanHost.MouseLeftButtonUp), OnZoomPanHostMouseLeftButtonUp);
        WeakEventManager<SvgZoomPanControl, MouseButtonEventArgs>.RemoveHandler(ZoomPanHost, nameof(ZoomPanHost.MouseDoubleClick), OnZoomPanHostMouseDoubleClick);
        WeakEventManager<SvgZoomPanControl, MouseEventArgs>.RemoveHandler(ZoomPanHost, nameof(ZoomPanHost.MouseMove), OnZoomPanHostMouseMove);
    }

    private void SubscribeToMouseEvents()
    {
        if (ZoomPanHost is null)
        {
            return;
        }

        // Weak subscriptions let the host raise these events without its handler list keeping this
        // control alive.
        WeakEventManager<SvgZoomPanControl, MouseWheelEventArgs>.AddHandler(ZoomPanHost, nameof(ZoomPanHost.MouseWheel), OnZoomPanHostMouseWheel);
        WeakEventManager<SvgZoomPanControl, MouseButtonEventArgs>.AddHandler(ZoomPanHost, nameof(ZoomPanHost.MouseLeftButtonDown), OnZoomPanHostMouseLeftButtonDown);
        WeakEventManager<SvgZoomPanControl, MouseButtonEventArgs>.AddHandler(ZoomPanHost, nameof(ZoomPanHost.MouseLeftButtonUp), OnZoomPanHostMouseLeftButtonUp);
        WeakEventManager<SvgZoomPanControl, MouseButtonEventArgs>.AddHandler(ZoomPanHost, nameof(ZoomPanHost.MouseDoubleClick), OnZoomPanHostMouseDoubleClick);
        WeakEventManager<SvgZoomPanControl, MouseEventArgs>.AddHandler(ZoomPanHost, nameof(ZoomPanHost.MouseMove), OnZoomPanHostMouseMove);
    }

    private static void IsManipulationByMouseEnabledPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ZoomPanControl zoomPanControl)
        {
            return;
        }

        // Before the template is applied ZoomPanHost is null, so both calls return early and
        // OnApplyTemplate does the wiring later.
        zoomPanControl.UnsubscribeToMouseEvents();
        if (e.NewValue is bool newValue && newValue)
        {
            zoomPanControl.SubscribeToMouseEvents();
        }
    }
}
