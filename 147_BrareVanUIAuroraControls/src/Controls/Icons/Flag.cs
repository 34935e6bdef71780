/*
 * A WPF control that shows a flag picture by looking up a DrawingImage resource whose key is built
 * from FlagType and storing it in Drawing, which the control template shows through an Image part
 * named ImageObject. The lookup runs from the FlagType change callback, from OnApplyTemplate and
 * from the first Loaded event after each load, so a value set before the template or resources are
 * reachable is applied again later. OnApplyTemplate also copies the control's Width and Height
 * onto that Image.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BrareVan.UI.Aurora.Controls.Exceptions;
using BrareVan.UI.Aurora.Controls.Helpers;

namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

public sealed class Flag : Control, IDisposable
{
    /// <summary>
    /// This one default instance, a DrawingImage holding an empty DrawingGroup, is shared by every
    /// Flag that has no local value, so Drawing is non-null unless someone sets it to null.
    /// </summary>
    public static readonly DependencyProperty DrawingProperty =
        DependencyProperty.Register(
            nameof(Drawing),
            typeof(DrawingImage),
            typeof(Flag),
            new PropertyMetadata(new DrawingImage
            {
                Drawing = new DrawingGroup()
            }));

    public static readonly DependencyProperty FlagTypeProperty =
        DependencyProperty.Register(
            nameof(FlagType),
            typeof(FlagType),
            typeof(Flag),
            new PropertyMetadata(FlagType.None, FlagTypePropertyChangedCallback));

    private const string ImageObject = "ImageObject";

    private readonly object _lock = new();
    private Image? _image;
    private bool _eventsAttached;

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

    static Flag()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Flag),
            new FrameworkPropertyMetadata(typeof(Flag)));
    }

    public Flag()
    {
        Unloaded += OnUnloaded;
        Loaded += OnLoaded;
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Because Drawing defaults to the empty DrawingImage, this throws only when FlagType is
        // None and Drawing has been set to null explicitly.
        if (FlagType == FlagType.None && Drawing == null)
        {
            throw new RalsaFenAggregateException("Icon drawing image not set!",
                new RalsaFenMandatoryComponentMissingException(nameof(FlagType), typeof(IconTypes)),
                new RalsaFenMandatoryComponentMissingException(nameof(Drawing), typeof(DrawingImage)));
        }

        // The cast yields null when the template has no element with this name or that element is
        // not an Image, and Guard.ThrowIfComponentNull receives that result together with the part
        // name.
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
    /// Runs the lookup again once the control is in a tree, where FindResource can reach ancestor
    /// resources, then unsubscribes so later Loaded events skip it until OnUnloaded subscribes
    /// again.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        SynchronizeDrawing(FlagType);
        Loaded -= OnLoaded;
    }

    /// <summary>
    /// Subscribes OnLoaded again so that loading the same control into a tree later repeats the
    /// drawing lookup.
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
    /// For null or None the current Drawing is left unchanged. FindResource searches this element,
    /// its ancestors and application resources, and throws when the key is absent. A resource of
    /// another type becomes null through the as cast.
    /// </summary>
    private void SynchronizeDrawing(FlagType? iconType)
    {
        if (iconType == null || iconType == FlagType.None)
        {
            return;
        }

        // For example, a FlagType member named Abc produces the key "AbcFlagImageDrawing".
        Drawing = FindResource($"{iconType}FlagImageDrawing") as DrawingImage;
    }

    private static void FlagTypePropertyChangedCallback(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        if (d is Flag flag)
        {
            flag.SynchronizeDrawing(e.NewValue as FlagType?);
        }
    }

    private static void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (sender is Flag imageIcon)
        {
            imageIcon.UpdateImageSize();
        }
    }

    /// <summary>
    /// Width and Height are NaN when not set, and the Image receives them as they are. Before
    /// OnApplyTemplate finds the part, this does nothing.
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
