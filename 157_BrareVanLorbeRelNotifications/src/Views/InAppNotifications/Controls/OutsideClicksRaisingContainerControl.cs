/*
 * Raises OutsideAction while IsOpen is true, whenever the left or right mouse button is pressed in
 * the host window outside this control's bounds, or that window moves or is resized. On Loaded it
 * finds the host window and hooks its tunneling mouse-down, LocationChanged and SizeChanged
 * events. On Unloaded it removes them from the same window and re-arms Loaded, so the two handlers
 * take turns. Clicks whose source element, or any ancestor of it, has the name in
 * ExcludedSourceName are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace BrareVan.LorbeRel.Notifications.Views.InAppNotifications.Controls;

public class OutsideClicksRaisingContainerControl : ContentControl
{
    /// <summary>
    /// Gates every raise: window moves, resizes and outside clicks are all ignored while this is
    /// false.
    /// </summary>
    public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
        nameof(IsOpen),
        typeof(bool),
        typeof(OutsideClicksRaisingContainerControl),
        new PropertyMetadata(false));

    /// <summary>
    /// Clicks on the element with this name, or on its descendants, never count as outside; null or
    /// empty turns the check off.
    /// </summary>
    public static readonly DependencyProperty ExcludedSourceNameProperty = DependencyProperty.Register(
        "ExcludedSourceName",
        typeof(string),
        typeof(OutsideClicksRaisingContainerControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Stops a repeated Loaded for the same control from subscribing the window handlers twice.
    /// </summary>
    private bool _alreadyLoaded;
    protected Window? ParentWindow;

    public OutsideClicksRaisingContainerControl()
    {
        Loaded += OnLoaded;
    }

    public event EventHandler? OutsideAction;

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public string ExcludedSourceName
    {
        get => (string)GetValue(ExcludedSourceNameProperty);
        set => SetValue(ExcludedSourceNameProperty, value);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (_alreadyLoaded)
        {
            return;
        }

        _alreadyLoaded = true;
        // Falls back to the application's main window when the control is not inside a window's
        // tree.
        ParentWindow = Window.GetWindow(this) ?? Application.Current?.MainWindow;

        if (ParentWindow is null)
        {
            return;
        }

        ParentWindow.LocationChanged += OnParentWindowLocationChanged;
        // Preview events tunnel from the window down before the clicked element gets them, so
        // clicks that inner controls handle still arrive here.
        ParentWindow.PreviewMouseLeftButtonDown += TryRaiseOutsideAction;
        ParentWindow.PreviewMouseRightButtonDown += TryRaiseOutsideAction;
        ParentWindow.SizeChanged += OnParentWindowLocationChanged;
        Loaded -= OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (!_alreadyLoaded)
        {
            return;
        }

        _alreadyLoaded = false;

        // The window stored at load is used, so handlers are removed from the window they were
        // added to.
        if (ParentWindow is null)
        {
            return;
        }

        ParentWindow.LocationChanged -= OnParentWindowLocationChanged;
        ParentWindow.PreviewMouseLeftButtonDown -= TryRaiseOutsideAction;
        ParentWindow.PreviewMouseRightButtonDown -= TryRaiseOutsideAction;
        ParentWindow.SizeChanged -= OnParentWindowLocationChanged;
        Unloaded -= OnUnloaded;
        Loaded += OnLoaded;
    }

    private void OnParentWindowLocationChanged(object? sender, EventArgs e)
    {
        if (IsOpen)
        {
            RaiseOutsideAction();
        }
    }

    private void TryRaiseOutsideAction(object sender, RoutedEventArgs e)
    {
        if (IsClickFromExcludedSource(e.OriginalSource as DependencyObject))
        {
            return;
        }

        // The pointer is read relative to this control, so its bounds run from (0,0) to its actual
        // size; for a 200 by 100 control a press at (-5, 50) raises the event, while (200, 100)
        // still counts as inside.
        var pos = Mouse.PrimaryDevice.GetPosition(this);

        if (IsPointInsideElementScope(this, pos))
        {
            return;
        }

        if (IsOpen)
        {
            RaiseOutsideAction();
        }
    }

    private bool IsClickFromExcludedSource(DependencyObject? source)
    {
        if (string.IsNullOrEmpty(ExcludedSourceName) || source is null)
        {
            return false;
        }

        var current = source;
        while (current is not null)
        {
            // Unnamed elements are skipped, and the walk stops at the first name match or at the
            // tree root.
            if (current is FrameworkElement { Name.Length: > 0 } element && element.Name == ExcludedSourceName)
            {
                return true;
            }

            current = GetParent(current);
        }

        return false;
    }

    /// <summary>
    /// VisualTreeHelper only accepts Visual or Visual3D, so content elements such as text runs are
    /// walked through the logical tree.
    /// </summary>
    private static DependencyObject? GetParent(DependencyObject child) =>
        child is Visual or Visual3D
            ? VisualTreeHelper.GetParent(child)
            : LogicalTreeHelper.GetParent(child);

    public static bool IsPointInsideElementScope(FrameworkElement element, Point pos) =>
        pos.X >= 0 && pos.X <= element.ActualWidth && pos.Y >= 0 && pos.Y <= element.ActualHeight;

    private void RaiseOutsideAction() => OutsideAction?.Invoke(this, EventArgs.Empty);
}
