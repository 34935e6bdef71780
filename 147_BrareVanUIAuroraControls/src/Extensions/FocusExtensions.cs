using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Extensions;

/// <summary>
/// An extension that draws a border decoration on the focused element, allowing any control to easily
/// receive a focus effect. The decoration is rendered by an <see cref="Adorner"/> applied to an
/// <see cref="AdornerLayer"/> that is resolved from the focused element itself, walking up the visual
/// tree to find the outermost ancestor that hosts an <see cref="AdornerLayer"/>. This means that the
/// decoration is rendered above all of the content produced by the resolved ancestor.
///
/// <para>Optionally use <see cref="FocusAdornerLayerHostProperty"/> to force a specific host that hosts
/// an <see cref="AdornerLayer"/> for the decoration. By doing so, pick a host so that the host and the
/// decoration's parent host share the same visual root, allowing the decoration's visual to be added
/// into the host's adorner layer rather than a separate visual tree. See the
/// <see cref="FocusAdornerLayerHostProperty"/> documentation for when and how to use it.</para>
///
/// <para>Use <see cref="FocusAdornerSearchDepthProperty"/> to explicitly limit how far up the visual
/// tree the walk goes when resolving the host. See that property's documentation for details.</para>
///
/// <para>Note that <see cref="FrameworkElement.FocusVisualStyleProperty"/> isn't used at all because
/// the WPF framework will, more often than not, paint this below other siblings making it inconsistent.</para>
/// </summary>
public class FocusExtensions
{
    /// <summary>
    /// Resource keys used when the matching attached property is unset; each is looked up at render
    /// time, so a missing key falls back to the brush reference or to zero.
    /// </summary>
    private const string DefaultFocusBorderBrushResourceName = "BrushBlue600";
    private const string DefaultFocusBorderOffsetResourceName = "Spacing1";
    private const string DefaultFocusBorderWidthResourceName = "BorderWidthLg";

    /// <summary>
    /// Private per-element slot holding the adorner currently shown, so Show never stacks a second
    /// one and Hide can find the one to remove.
    /// </summary>
    private static readonly DependencyProperty ActiveAdornerProperty =
        DependencyProperty.RegisterAttached("ActiveAdorner", typeof(FocusAdorner), typeof(FocusExtensions),
            new PropertyMetadata(null));

    /// <summary>
    /// A property to add a focus border "decoration" to the target element/control.
    /// </summary>
    public static readonly DependencyProperty UseAdaptiveFocusStyleProperty =
        DependencyProperty.RegisterAttached("UseAdaptiveFocusStyle", typeof(bool), typeof(FocusExtensions),
            new PropertyMetadata(false, OnUseAdaptiveFocusStyleChanged));

    /// <summary>
    /// A property to set the offset of the focus border decoration.
    /// </summary>
    public static readonly DependencyProperty FocusBorderOffsetProperty =
        DependencyProperty.RegisterAttached("FocusBorderOffset", typeof(double), typeof(FocusExtensions),
            new PropertyMetadata(double.NaN));

    /// <summary>
    /// A property to set the Brush of the focus border decoration.
    /// </summary>
    public static readonly DependencyProperty FocusBorderBrushProperty =
        DependencyProperty.RegisterAttached("FocusBorderBrush", typeof(Brush), typeof(FocusExtensions),
            new PropertyMetadata(null));

    /// <summary>
    /// A property to set the outline thickness of the focus border decoration.
    /// </summary>
    public static readonly DependencyProperty FocusBorderThicknessProperty =
        DependencyProperty.RegisterAttached("FocusBorderThickness", typeof(double), typeof(FocusExtensions),
            new PropertyMetadata(double.NaN));

    /// <summary>
    /// Inherits down the tree, so setting it on a window or container applies to every descendant.
    /// </summary>
    public static readonly DependencyProperty IgnoreWindowChromeProperty =
        DependencyProperty.RegisterAttached("IgnoreWindowChrome", typeof(bool), typeof(FocusExtensions),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

    /// <summary>
    /// Maximum number of ancestor visual tree levels the focus adorner will walk when resolving
    /// the <see cref="AdornerLayer"/> it renders into. The walk stops early when there are no more
    /// ancestors. Use this to bound the cost of resolution on deeply nested controls, and to ensure
    /// the adorner layer does not escape a parent that is, e.g., overflow-clipped; Default is no limit.
    /// </summary>
    public static readonly DependencyProperty FocusAdornerSearchDepthProperty =
        DependencyProperty.RegisterAttached("FocusAdornerSearchDepth", typeof(int), typeof(FocusExtensions),
            new PropertyMetadata(int.MaxValue));

    /// <summary>
    /// When set, the element that hosts an <see cref="AdornerLayer"/> where the focus adorner is
    /// anchored. By doing so, pick a host so that the host and the decoration's parent need to share
    /// the same visual root, allowing the decoration's visual to be added into the host's
    /// <see cref="AdornerLayer"/> rather than a separate visual tree.
    /// Otherwise, the focus adorner will be attached into the parent <see cref="AdornerLayer"/>. The effect
    /// is that the focus adorner may not be visible if there is a sibling element overlapping it.
    /// </summary>
    public static readonly DependencyProperty FocusAdornerLayerHostProperty =
        DependencyProperty.RegisterAttached("FocusAdornerLayerHost", typeof(FrameworkElement), typeof(FocusExtensions),
            new PropertyMetadata(null));

    public static void SetFocusBorderThickness(DependencyObject element, double value)
    {
        element.SetValue(FocusBorderThicknessProperty, value);
    }

    public static double GetFocusBorderThickness(DependencyObject element)
    {
        return (double)element.GetValue(FocusBorderThicknessProperty);
    }

    public static void SetFocusBorderOffset(DependencyObject element, double value)
    {
        element.SetValue(FocusBorderOffsetProperty, value);
    }

    public static double GetFocusBorderOffset(DependencyObject element)
    {
        return (double)element.GetValue(FocusBorderOffsetProperty);
    }

    public static void SetFocusBorderBrush(DependencyObject element, Brush value)
    {
        element.SetValue(FocusBorderBrushProperty, value);
    }

    public static Brush GetFocusBorderBrush(DependencyObject element)
    {
        return (Brush)element.GetValue(FocusBorderBrushProperty);
    }

    public static void SetUseAdaptiveFocusStyle(DependencyObject element, bool value)
    {
        element.SetValue(UseAdaptiveFocusStyleProperty, value);
    }

    public static bool GetUseAdaptiveFocusStyle(DependencyObject element)
    {
        return (bool)element.GetValue(UseAdaptiveFocusStyleProperty);
    }

    public static void SetIgnoreWindowChrome(UIElement element, bool value)
    {
        element.SetValue(IgnoreWindowChromeProperty, value);
    }

    public static bool GetIgnoreWindowChrome(UIElement element)
    {
        return (bool)element.GetValue(IgnoreWindowChromeProperty);
    }

    public static void SetFocusAdornerSearchDepth(DependencyObject element, int value)
    {
        element.SetValue(FocusAdornerSearchDepthProperty, value);
    }

    public static int GetFocusAdornerSearchDepth(DependencyObject element)
    {
        return (int)element.GetValue(FocusAdornerSearchDepthProperty);
    }

    public static void SetFocusAdornerLayerHost(DependencyObject element, FrameworkElement value)
    {
        element.SetValue(FocusAdornerLayerHostProperty, value);
    }

    public static FrameworkElement GetFocusAdornerLayerHost(DependencyObject element)
    {
        return (FrameworkElement)element.GetValue(FocusAdornerLayerHostProperty);
    }

    /// <summary>
    /// Clearing FocusVisualStyle happens on both enable and disable, so turning the feature off
    /// does not bring back the framework's default focus visual.
    /// </summary>
    private static void OnUseAdaptiveFocusStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        element.SetCurrentValue(FrameworkElement.FocusVisualStyleProperty, null);

        // Weak handlers let the element be collected without an explicit unsubscribe; the element
        // may already have focus when the flag is turned on, hence the immediate show.
        if (e.NewValue is true)
        {
            WeakEventManager<FrameworkElement, System.Windows.Input.KeyboardFocusChangedEventArgs>
                .AddHandler(element, nameof(FrameworkElement.GotKeyboardFocus), OnGotKeyboardFocus);
            WeakEventManager<FrameworkElement, System.Windows.Input.KeyboardFocusChangedEventArgs>
                .AddHandler(element, nameof(FrameworkElement.LostKeyboardFocus), OnLostKeyboardFocus);
            WeakEventManager<FrameworkElement, SizeChangedEventArgs>
                .AddHandler(element, nameof(FrameworkElement.SizeChanged), OnSizeChanged);

            if (element.IsKeyboardFocused)
            {
                ShowAdorner(element);
            }
        }
        else
        {
            WeakEventManager<FrameworkElement, System.Windows.Input.KeyboardFocusChangedEventArgs>
                .RemoveHandler(element, nameof(FrameworkElement.GotKeyboardFocus), OnGotKeyboardFocus);
            WeakEventManager<FrameworkElement, System.Windows.Input.KeyboardFocusChangedEventArgs>
                .RemoveHandler(element, nameof(FrameworkElement.LostKeyboardFocus), OnLostKeyboardFocus);
            WeakEventManager<FrameworkElement, SizeChangedEventArgs>
                .RemoveHandler(element, nameof(FrameworkElement.SizeChanged), OnSizeChanged);

            // Removes any ring still shown so disabling while focused leaves nothing behind.
            HideAdorner(element);
        }
    }

    private static void OnGotKeyboardFocus(object? sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
    {
        // Shows the ring only for the element that itself got focus (not a bubbling child) and
        // only when the last input came from the keyboard, so mouse clicks draw no ring.
        if (sender is not FrameworkElement element
            || (e.NewFocus != element)
            || System.Windows.Input.InputManager.Current.MostRecentInputDevice
            is not System.Windows.Input.KeyboardDevice)
        {
            return;
        }

        ShowAdorner(element);
    }

    private static void OnLostKeyboardFocus(object? sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
    {
        // Ignores focus leaving a descendant; only the element losing focus itself hides its ring.
        if (sender is not FrameworkElement element || e.OldFocus != element)
        {
            return;
        }

        HideAdorner(element);
    }

    /// <summary>
    /// Size changes alter the corner radius scaling and layout, so an active adorner is re-styled
    /// and re-measured.
    /// </summary>
    private static void OnSizeChanged(object? sender, SizeChangedEventArgs e)
    {
        if (sender is not FrameworkElement element
            || element.GetValue(ActiveAdornerProperty) is not FocusAdorner adorner)
        {
            return;
        }

        adorner.Refresh();
    }

    private static void ShowAdorner(FrameworkElement element)
    {
        if (element.GetValue(ActiveAdornerProperty) != null)
        {
            // Idempotent: do not stack two adorners on the same element.
            return;
        }

        // No adorner layer in reach (for example before the element is in a window) means no ring
        // is shown and no state is stored.
        AdornerLayer? layer = ResolveAdornerLayer(element);
        if (layer == null)
        {
            return;
        }

        var adorner = new FocusAdorner(element)
        {
            Layer = layer,
        };
        layer.Add(adorner);
        // Stored only after the layer accepted the adorner, so ActiveAdorner non-null always means
        // an adorner is in a layer.
        element.SetValue(ActiveAdornerProperty, adorner);
    }

    private static void HideAdorner(FrameworkElement element)
    {
        if (element.GetValue(ActiveAdornerProperty) is not FocusAdorner adorner)
        {
            return;
        }

        // Removes from the layer the adorner was added to, which may differ from the one a fresh
        // lookup would find now.
        adorner.Layer.Remove(adorner);
        element.SetValue(ActiveAdornerProperty, null);
    }

    private static AdornerLayer? ResolveAdornerLayer(FrameworkElement element)
    {
        var explicitHost = GetFocusAdornerLayerHost(element);
        // An explicit host overrides the search depth completely.
        if (explicitHost != null)
        {
            return AdornerLayer.GetAdornerLayer(explicitHost);
        }

        var depth = GetFocusAdornerSearchDepth(element);
        return GetOutermostAdornerLayer(element, depth);
    }

    /// <summary>
    /// Walks up from <paramref name="visual"/> and returns the outermost (so-last-found) ancestor
    /// <see cref="AdornerLayer"/>, or <see langword="null"/> if none exists in the tree. The walk is
    /// bounded by <paramref name="maxDepth"/>.
    /// </summary>
    /// <remarks>
    /// The outermost matters because the decoration is positioned in the resolved layer's own coordinate
    /// space and should be painted above the bulk of the content.
    /// </remarks>
    private static AdornerLayer? GetOutermostAdornerLayer(Visual visual, int maxDepth)
    {
        AdornerLayer? outermost = null;
        Visual? current = visual;
        var depth = 0;
        // Each step jumps to the parent of the found layer, so depth counts adorner layers, not
        // visual levels; with maxDepth 0 the result is null.
        while (current != null && depth < maxDepth)
        {
            AdornerLayer? layer = AdornerLayer.GetAdornerLayer(current);
            if (layer == null)
            {
                break;
            }

            outermost = layer;
            depth++;
            current = VisualTreeHelper.GetParent(layer) as Visual;
        }

        return outermost;
    }

    /// <summary>
    /// Returns a Brush when one is set, otherwise the resource key string, which the caller binds
    /// as a dynamic resource so theme changes update the ring.
    /// </summary>
    private static object GetBrush(FrameworkElement d)
    {
        Brush? brush = GetFocusBorderBrush(d);
        if (brush != null)
        {
            return brush;
        }

        return DefaultFocusBorderBrushResourceName;
    }

    private static double GetOffset(FrameworkElement d)
    {
        var offset = GetFocusBorderOffset(d);
        if (!double.IsNaN(offset))
        {
            return offset;
        }

        // A resource under the key that is not a double is ignored and yields 0.
        if (Application.Current.Resources.Contains(DefaultFocusBorderOffsetResourceName)
            && Application.Current.Resources[DefaultFocusBorderOffsetResourceName] is double doubleVal)
        {
            return doubleVal;
        }

        return 0;
    }

    private static double GetThickness(FrameworkElement d)
    {
        var thickness = GetFocusBorderThickness(d);
        if (!double.IsNaN(thickness))
        {
            return thickness;
        }

        if (Application.Current.Resources.Contains(DefaultFocusBorderWidthResourceName)
            && Application.Current.Resources[DefaultFocusBorderWidthResourceName] is double doubleVal)
        {
            return doubleVal;
        }

        return 0;
    }

    /// <summary>
    /// Returns the element's capped corner radius, scaled by the ratio of the decoration's height
    /// (the element's height plus the offset on both sides) to the element's height, so that the
    /// decoration's corners follow the element's corners.
    /// </summary>
    private static CornerRadius GetScaledCornerRadius(FrameworkElement d)
    {
        if (d is not ICornerRadius cornerRadiusElement)
        {
            return new CornerRadius(0);
        }

        var actualHeight = d.ActualHeight;
        var actualWidth = d.ActualWidth;

        // A zero size would divide by zero in the scaling below.
        if (actualHeight == 0 || actualWidth == 0)
        {
            return new CornerRadius(0);
        }

        var cappedRadius = CornerRadiusExtensions.CapCornerRadius(d, cornerRadiusElement.CornerRadius);
        var radius = cappedRadius.TopLeft;

        // Only TopLeft is used for all four corners. Example: height 40, offset 2, radius 8 gives
        // (40 + 4) * 8 / 40 = 8.8.
        return new CornerRadius((actualHeight + GetOffset(d) * 2) * radius / actualHeight);
    }

    /// <summary>
    /// An <see cref="Adorner"/> that draws a focus border decoration over its adorned element. It is
    /// applied to an <see cref="AdornerLayer"/> that resolves from the element it decorates (see
    /// <see cref="ShowAdorner"/> and <see cref="ResolveAdornerLayer"/>).
    /// </summary>
    private sealed class FocusAdorner : Adorner
    {
        private readonly Border _border;

        public FocusAdorner(FrameworkElement adornedElement) : base(adornedElement)
        {
            _border = new Border
            {
                IsHitTestVisible = false,
            };
            // Both the adorner and the border ignore hit testing so clicks pass through the ring
            // to the controls below.
            IsHitTestVisible = false;

            AddVisualChild(_border);
            ApplyAppearance();
        }

        /// <summary>
        /// The <see cref="AdornerLayer"/> that hosts this adorner, kept so the adorner can later be
        /// removed from the same layer it was added to.
        /// </summary>
        public required AdornerLayer Layer { get; init; }

        private FrameworkElement AdornedFrameworkElement => (FrameworkElement)AdornedElement;

        public void Refresh()
        {
            ApplyAppearance();
            // Re-measure is needed because the size change does not by itself invalidate this
            // adorner.
            InvalidateMeasure();
        }

        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// There is one child, so the index is not checked.
        /// </summary>
        protected override Visual GetVisualChild(int index) => _border;

        protected override Size MeasureOverride(Size constraint)
        {
            // The adorner's desired size is the adorned element's size, so that a focus decoration matching the internal
            // layout's size is always applied regardless the decoration offset.
            _border.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Arrange at the adorned element's own size and position, since the layer's coordinates
            // match the element's local ones.
            _border.Arrange(new Rect(AdornedElement.RenderSize));
            return AdornedElement.RenderSize;
        }

        private void ApplyAppearance()
        {
            FrameworkElement frameworkElement = AdornedFrameworkElement;

            object brush = GetBrush(frameworkElement);
            if (brush is Brush brushInstance)
            {
                _border.BorderBrush = brushInstance;
            }
            else
            {
                _border.SetResourceReference(Border.BorderBrushProperty, brush);
            }

            _border.BorderThickness = new Thickness(GetThickness(frameworkElement));
            // A negative margin pushes the border outside the element's bounds by the offset on
            // each side.
            _border.Margin = new Thickness(-1 * GetOffset(frameworkElement));
            _border.CornerRadius = GetScaledCornerRadius(frameworkElement);
        }
    }
}
