using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BrareVan.UI.Aurora.Controls.Controls.Icons;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
/// Represents a control that displays a header for a modal.
/// </summary>
public class ModalHeader : Control
{
    /// <summary>
    /// Identifies the <see cref="Heading"/> property.
    /// </summary>
    public static readonly DependencyProperty HeadingProperty = DependencyProperty.Register(
        nameof(Heading),
        typeof(string),
        typeof(ModalHeader),
        new PropertyMetadata(default(string)));

    /// <summary>
    /// Identifies the <see cref="SubHeadingSlot"/> property.
    /// </summary>
    public static readonly DependencyProperty SubHeadingSlotProperty = DependencyProperty.Register(
        nameof(SubHeadingSlot),
        typeof(object),
        typeof(ModalHeader),
        new PropertyMetadata(null));

    /// <summary>
    /// Identifies the <see cref="Icon"/> property.
    /// </summary>
    public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
        nameof(Icon),
        typeof(Icon),
        typeof(ModalHeader),
        new PropertyMetadata(null));

    /// <summary>
    /// Identifies the <see cref="IconSource"/> property.
    /// </summary>
    public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register(
        nameof(IconSource),
        typeof(ImageSource),
        typeof(ModalHeader),
        new PropertyMetadata(null));

    /// <summary>
    /// Initializes static members of the <see cref="ModalHeader"/> class.
    /// </summary>
    static ModalHeader()
    {
        // Without this override the control would keep the Control base style key and never pick
        // up its own default template from the theme dictionary.
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ModalHeader), new FrameworkPropertyMetadata(typeof(ModalHeader)));
    }

    /// <summary>
    /// Gets or sets the text content of the modal heading.
    /// </summary>
    public string Heading
    {
        // The cast is safe because the property is registered as string; the default is null, so a
        // header with no heading shows empty text.
        get => (string)GetValue(HeadingProperty);
        set => SetValue(HeadingProperty, value);
    }

    /// <summary>
    /// Gets or sets a slot for a custom UI object to use as the sub heading.
    /// </summary>
    public object SubHeadingSlot
    {
        // The slot accepts any object, so callers may pass a UI element or plain data; how it
        // renders is decided by the template.
        get => GetValue(SubHeadingSlotProperty);
        set => SetValue(SubHeadingSlotProperty, value);
    }

    /// <summary>
    /// Gets or sets the icon of the modal header.
    /// </summary>
    /// <remarks>
    /// Use this property if your icon is available in <see cref="Icons"/> class.
    /// </remarks>
    public Icon Icon
    {
        // Icon and IconSource are independent properties; which one wins when both are set is
        // decided by the template.
        get => (Icon)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    /// <summary>
    /// Gets or sets the custom icon of the modal header.
    /// </summary>
    /// <remarks>
    /// Use this property if your icon isn't available in <see cref="Icons"/> class.
    /// </remarks>
    public ImageSource IconSource
    {
        // Both icon properties default to null, so a header with neither set shows no icon.
        get => (ImageSource)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }
}
