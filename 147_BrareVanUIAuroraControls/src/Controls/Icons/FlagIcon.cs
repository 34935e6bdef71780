/*
 * A WPF control that shows a flag picture inside a border: setting FlagType looks up a
 * DrawingImage resource keyed from that value, stores it in Drawing and sets BorderVisibility to
 * match. The template is expected to contain an Image named ImageObject, which OnApplyTemplate
 * finds and sizes from the control's Width and Height. The lookup runs from the FlagType change
 * callback, from OnApplyTemplate and from the first Loaded event after each load, so a FlagType
 * set before resources are reachable is applied again once the control joins a tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BrareVan.UI.Aurora.Controls.Exceptions;
using BrareVan.UI.Aurora.Controls.Helpers;

namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

public sealed class FlagIcon : Control, IDisposable
{
    /// <summary>
    /// Every FlagIcon without a local value shares this single default DrawingImage with an empty
    /// DrawingGroup, so Drawing is non-null unless it is set to null.
    /// </summary>
    public static readonly DependencyProperty DrawingProperty =
        DependencyProperty.Register(
            nameof(Drawing),
            typeof(DrawingImage),
            typeof(FlagIcon),
            new PropertyMetadata(new DrawingImage
            {
                Drawing = new DrawingGroup()
            }));

    public static readonly DependencyProperty FlagTypeProperty =
        DependencyProperty.Register(
            nameof(FlagType),
            typeof(FlagType),
            typeof(FlagIcon),
            new PropertyMetadata(FlagType.None, FlagTypePropertyChangedCallback));

    /// <summary>
    /// Starts Visible, but any call to SynchronizeDrawing overwrites it from FlagType.
    /// </summary>
    public static readonly DependencyProperty BorderVisibilityProperty =
        DependencyProperty.Register(
            nameof(BorderVisibility),
            typeof(Visibility),
            typeof(FlagIcon),
            new PropertyMetadata(Visibility.Visible));

    private const string ImageObject = "ImageObject";

    private readonly object _lock = new();
    private Image? _image;
    private bool _eventsAttached;

    public Visibility BorderVisibility
    {
        get => (Visibility)GetValue(BorderVisibilityProperty);
        set => SetValue(BorderVisibilityProperty, value);
    }

    public FlagType FlagType
    {
        get => (FlagType)GetValue(FlagTypeProperty);
        set => SetValue(FlagTypeProperty, value);
    }

    public DrawingImage Drawing
    {
        get => (DrawingImage)GetValue(DrawingProperty);
        set => SetValue(DrawingProperty, value);
    }

    static FlagIcon()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(FlagIcon),
            new FrameworkPropertyMetadata(typeof(FlagIcon)));
    }

    public FlagIcon()
    {
        Unloaded += OnUnloaded;
        Loaded += OnLoaded;
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Since Drawing has a non-null default, this throws only when FlagType is None and Drawing
        // has been set to null explicitly.
        if (FlagType == FlagType.None && Drawing == null)
        {
            throw new RalsaFenAggregateException("Icon drawing image not set!",
                new RalsaFenMandatoryComponentMissingException(nameof(FlagType), typeof(IconTypes)),
                new RalsaFenMandatoryComponentMissingException(nameof(Drawing), typeof(DrawingImage)));
        }

        // Null when the template lacks an element with this name or that element is not an Image;
        // that value and the part name go to Guard.ThrowIfComponentNull.
        _image = Template.FindName(ImageObject, this) as Image;
        Guard.ThrowIfComponentNull(_image, ImageObject);

        SynchronizeDrawing(FlagType);
        UpdateImageSize();
        AttachEvents();
    }

    public void Dispose()
    {
        DetachEvents();
    }

    /// <summary>
    /// Repeats the lookup once the control is in a tree and then removes itself, so later Loaded
    /// events skip it until OnUnloaded adds it back.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        SynchronizeDrawing(FlagType);
        Loaded -= OnLoaded;
    }

    /// <summary>
    /// Re-subscribes OnLoaded so that reloading the control runs the lookup again.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        DetachEvents();
        Loaded += OnLoaded;
    }

    private void AttachEvents()
    {
        if (_eventsAttached)
        {
            return;
        }

        lock (_lock)
        {
            _eventsAttached = true;
        }
    }

    private void DetachEvents()
    {
        if (!_eventsAttached)
        {
            return;
        }

        lock (_lock)
        {
            _eventsAttached = false;
        }
    }

    /// <summary>
    /// A null or None value only collapses the border and keeps whatever Drawing already holds. A
    /// real value shows the border and replaces Drawing.
    /// </summary>
    private void SynchronizeDrawing(FlagType? iconType)
    {
        if (iconType == null || iconType == FlagType.None)
        {
            BorderVisibility = Visibility.Collapsed;
            return;
        }

        BorderVisibility = Visibility.Visible;
        // For example, a FlagType member named Abc produces the key "AbcFlagImageDrawing".
        // FindResource throws when the key is not found, and a resource of another type becomes
        // null through the as cast.
        Drawing = FindResource($"{iconType}FlagImageDrawing") as DrawingImage;
    }

    private static void FlagTypePropertyChangedCallback(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        if (d is FlagIcon flagImage)
        {
            flagImage.SynchronizeDrawing(e.NewValue as FlagType?);
        }
    }

    private static void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (sender is FlagIcon flagIcon)
        {
            flagIcon.UpdateImageSize();
        }
    }

    /// <summary>
    /// Width and Height stay NaN until they are set and are passed to the Image unchanged. The
    /// method does nothing until OnApplyTemplate has found the part.
    /// </summary>
    private void UpdateImageSize()
    {
        if (_image == null)
        {
            return;
        }

        _image.Width = Width;
        _image.Height = Height;
    }
}
