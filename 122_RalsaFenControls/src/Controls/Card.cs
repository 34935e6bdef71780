/*
 * Defines a content control that takes an optional image, an action control, a status label with a
 * state, and layout and border-style options as dependency properties. Once the template is
 * applied, the control finds a named ClickAreaBorder in it and re-raises that border's clicks as
 * its own bubbling Click event. The action control is checked when it is set: only a type carrying
 * CardControlAttribute passes, and any other type stops the assignment with a
 * RalsaFenArgumentException.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Primitives;
using RalsaFen.Controls.Exceptions;
using RalsaFen.Controls.Helpers;

namespace RalsaFen.Controls.Controls;

/// <summary>
/// Marker for types allowed as Card.Control. Inherited = false here, together with the false passed
/// in ValidateActionControl, means only a class that carries the attribute directly qualifies; its
/// subclasses do not.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
internal sealed class CardControlAttribute : Attribute
{ }

public class Card : ContentControl
{
    #region RequiredControlNames
    /// <summary>
    /// Name the template must give to its ClickAreaBorder, because OnApplyTemplate looks the
    /// element up by this string.
    /// </summary>
    private const string ClickProviderName = "ClickProvider";
    #endregion

    #region Fields

    public static readonly DependencyProperty ImageProperty =
        DependencyProperty.Register(nameof(Image), typeof(Image), typeof(Card), new PropertyMetadata(null));

    public static readonly DependencyProperty ImageContentPresenterStyleProperty =
        DependencyProperty.Register(nameof(ImageContentPresenterStyle), typeof(Style), typeof(Card),
            new PropertyMetadata(null));

    /// <summary>
    /// ValidateActionControl runs on every assignment and also on the null default, which it lets
    /// through.
    /// </summary>
    public static readonly DependencyProperty ControlProperty = DependencyProperty.Register(
        nameof(Control), typeof(Control), typeof(Card), new PropertyMetadata(null), ValidateActionControl);
    
    public static readonly DependencyProperty StatusLabelProperty =
        DependencyProperty.Register(nameof(StatusLabel), typeof(string), typeof(Card), new PropertyMetadata(null));
    
    /// <summary>
    /// Defaults to State.Attention, so a status shows that state until StatusState is set.
    /// </summary>
    public static readonly DependencyProperty StatusStateProperty =
        DependencyProperty.Register(nameof(StatusState), typeof(State), typeof(Card), new PropertyMetadata(State.Attention));
    
    public static readonly DependencyProperty PlaceContentAboveControlProperty = DependencyProperty.Register(
        nameof(PlaceContentAboveControl), typeof(bool), typeof(Card), new PropertyMetadata(false));

    public static readonly DependencyProperty HoverEffectEnabledProperty = DependencyProperty.Register(
        nameof(HoverEffectEnabled), typeof(bool), typeof(Card), new PropertyMetadata(false));

    /// <summary>
    /// Kept private and reached only through the Click event accessors below. Because it bubbles,
    /// ancestors of the Card can handle it too.
    /// </summary>
    private static readonly RoutedEvent ClickEvent =
        EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Card));

    public static readonly DependencyProperty RestingBorderStyleProperty = DependencyProperty.Register(
        nameof(RestingBorderStyle), typeof(Style), typeof(Card), new PropertyMetadata(null));

    public static readonly DependencyProperty HoveredBorderStyleProperty = DependencyProperty.Register(
        nameof(HoveredBorderStyle), typeof(Style), typeof(Card), new PropertyMetadata(null));

    public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
        nameof(Orientation), typeof(Orientation), typeof(Card), new PropertyMetadata(Orientation.Horizontal));

    public static readonly DependencyProperty ContentBelowControlMarginProperty = DependencyProperty.Register(
        nameof(ContentBelowControlMargin), typeof(Thickness), typeof(Card), new PropertyMetadata(new Thickness(0)));

    public static readonly DependencyProperty ContentAboveControlMarginProperty = DependencyProperty.Register(
        nameof(ContentAboveControlMargin), typeof(Thickness), typeof(Card), new PropertyMetadata(new Thickness(0)));
    #endregion
    
    #region Public properties
    public Style RestingBorderStyle
    {
        get => (Style)GetValue(RestingBorderStyleProperty);
        set => SetValue(RestingBorderStyleProperty, value);
    }

    public Style HoveredBorderStyle
    {
        get => (Style)GetValue(HoveredBorderStyleProperty);
        set => SetValue(HoveredBorderStyleProperty, value);
    }

    public Image Image
    {
        get => (Image)GetValue(ImageProperty);
        set => SetValue(ImageProperty, value);
    }

    public Style ImageContentPresenterStyle
    {
        get => (Style)GetValue(ImageContentPresenterStyleProperty);
        set => SetValue(ImageContentPresenterStyleProperty, value);
    }
    
    public Control Control
    {
        get => (Control)GetValue(ControlProperty);
        set => SetValue(ControlProperty, value);
    }
    
    public string StatusLabel
    {
        get => (string)GetValue(StatusLabelProperty);
        set => SetValue(StatusLabelProperty, value);
    }
    
    public State StatusState
    {
        get => (State)GetValue(StatusStateProperty);
        set => SetValue(StatusStateProperty, value);
    }

    public bool HoverEffectEnabled
    {
        get => (bool)GetValue(HoverEffectEnabledProperty);
        set => SetValue(HoverEffectEnabledProperty, value);
    }

    public bool PlaceContentAboveControl
    {
        get => (bool)GetValue(PlaceContentAboveControlProperty);
        set => SetValue(PlaceContentAboveControlProperty, value);
    }

    public Orientation Orientation
    {
        get => (Orientation)GetValue(OrientationProperty);
        set => SetValue(OrientationProperty, value);
    }

    public Thickness ContentBelowControlMargin
    {
        get => (Thickness)GetValue(ContentBelowControlMarginProperty);
        set => SetValue(ContentBelowControlMarginProperty, value);
    }

    public Thickness ContentAboveControlMargin
    {
        get => (Thickness)GetValue(ContentAboveControlMarginProperty);
        set => SetValue(ContentAboveControlMarginProperty, value);
    }
    
    public event RoutedEventHandler Click
    {
        add => AddHandler(ClickEvent, value);
        remove => RemoveHandler(ClickEvent, value);
    }
    #endregion
    
    static Card()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Card), new FrameworkPropertyMetadata(null));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // The element must exist under this exact name and be a ClickAreaBorder. If it is missing
        // or of another type, the cast yields null, which is passed to the guard before anything
        // is subscribed.
        var clickProvider =
            Template.FindName(ClickProviderName, this) as ClickAreaBorder;
        Guard.ThrowIfComponentNull(clickProvider, ClickProviderName);
        
        // Each template application subscribes to the border of that template, so clicks keep
        // arriving after a template change.
        clickProvider.Click += ClickProviderOnClick;
    }

    private void ClickProviderOnClick(object? sender, RoutedEventArgs e)
    {
        // RaiseEvent sets the Card as the source, so handlers see the Card and not the inner
        // border.
        RaiseEvent(new RoutedEventArgs(ClickEvent));
    }
   
    private static bool ValidateActionControl(object value)
    {
        if (value == null)
        {
            return true;
        }

        // Only the value's own runtime type is inspected. For example, a Button without the
        // attribute fails here and falls through to the throw.
        if (value.GetType().GetCustomAttributes(typeof(CardControlAttribute), false).Any())
        {
            return true;
        }

        // The method throws here instead of returning false, so the caller gets a message naming
        // the rejected type's full name rather than WPF's generic invalid-value error.
        throw new RalsaFenArgumentException($"[{value.GetType().FullName }] cannot be Card control");
    }
}
