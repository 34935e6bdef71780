using System.Windows;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Controls.Buttons;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

/// <summary>
/// Composite control that combines an optional <see cref="IconButton"/>, heading text, an optional <see cref="SubHeading"/>
/// and optional <see cref="SlotStart"/> and <see cref="SlotEnd"/> content.
/// </summary>
public class PageHeading : Control, IVersionedControl
{
    /// <summary>
    /// Identifies the <see cref="Text"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(
            nameof(Text),
            typeof(string),
            typeof(PageHeading),
            new PropertyMetadata(default(string)));

    /// <summary>
    /// Identifies the <see cref="SubHeading"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SubHeadingProperty =
        DependencyProperty.Register(
            nameof(SubHeading),
            typeof(string),
            typeof(PageHeading),
            new PropertyMetadata(default(string)));

    /// <summary>
    /// Identifies the <see cref="IconButton"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IconButtonProperty =
        DependencyProperty.Register(
            nameof(IconButton),
            typeof(IconButton),
            typeof(PageHeading),
            new PropertyMetadata(default(IconButton)));

    /// <summary>
    /// Identifies the <see cref="SlotStart"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SlotStartProperty =
        DependencyProperty.Register(
            nameof(SlotStart),
            typeof(object),
            typeof(PageHeading),
            new PropertyMetadata(default(object)));

    /// <summary>
    /// Identifies the <see cref="SlotEnd"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SlotEndProperty =
        DependencyProperty.Register(
            nameof(SlotEnd),
            typeof(object),
            typeof(PageHeading),
            new PropertyMetadata(default(object)));

    /// <summary>
    ///     Version 1.1 added IconButton support.
    ///     Version 1.2 changed Content to SlotStart and added SlotEnd.
    ///     Version 1.3 added SubHeading support.
    /// </summary>
    /// <inheritdoc />
    public Version Version => new(1, 3);

    static PageHeading()
    {
        // Points the default style key at this type so the theme's implicit style for PageHeading
        // applies instead of the base Control template.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PageHeading), new FrameworkPropertyMetadata(typeof(PageHeading)));
    }

    /// <summary>
    /// Gets or sets the heading text.
    /// </summary>
    public string? Text
    {
        // A null value means no heading text; the template decides how an absent heading renders.
        get => (string?)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Gets or sets the secondary text below the heading.
    /// </summary>
    public string? SubHeading
    {
        // Null or empty leaves the subheading to the template, which is expected to collapse it.
        get => (string?)GetValue(SubHeadingProperty);
        set => SetValue(SubHeadingProperty, value);
    }

    /// <summary>
    /// Gets or sets the optional icon button.
    /// </summary>
    public IconButton? IconButton
    {
        // The button instance becomes content of this control's template, so one IconButton cannot
        // be shared by two headings at once.
        get => (IconButton?)GetValue(IconButtonProperty);
        set => SetValue(IconButtonProperty, value);
    }

    /// <summary>
    /// Gets or sets the optional slot rendered at the start of the heading (left/leading edge).
    /// </summary>
    public object? SlotStart
    {
        // Takes any object, so plain strings and full UI elements both work; a UIElement can have
        // only one visual parent.
        get => GetValue(SlotStartProperty);
        set => SetValue(SlotStartProperty, value);
    }

    /// <summary>
    /// Gets or sets the optional slot rendered at the end of the heading (right/trailing edge).
    /// </summary>
    public object? SlotEnd
    {
        // Same rules as SlotStart: an element placed here must not already be parented elsewhere.
        get => GetValue(SlotEndProperty);
        set => SetValue(SlotEndProperty, value);
    }
}
