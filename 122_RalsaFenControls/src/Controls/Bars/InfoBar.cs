/*
 * Displays a message with a title, a subtitle or rich subtitle, a badge, up to two action
 * controls, an optional close button and a canvas area for extra elements. Validate callbacks on
 * BadgeContent and on both action-control properties restrict which values may be set, raising
 * RalsaFenArgumentException for anything else. When the template is applied, OnApplyTemplate wires
 * the close button to Close and fills the named canvas from CanvasContent through UpdateImageSize,
 * which sizes the canvas and its items by ContentSize. Close always raises CloseButtonClick, then
 * collapses the bar unless IsCloseActionDisabled is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using RalsaFen.Controls.Controls.Accessibility;
using RalsaFen.Controls.Controls.Buttons;
using RalsaFen.Controls.Exceptions;

namespace RalsaFen.Controls.Controls.Bars;
/// <summary>
/// Control represents a platform to display information messages to the user.
/// </summary>
public class InfoBar : Control
{
    /// <summary>
    /// The close button part is the template element named after the Close method, that is "Close".
    /// </summary>
    private const string CloseButtonAreaName = nameof(Close);

    private const string CanvasName = "PART_Canvas";

    /// <summary>
    /// Holds the canvas found when the template is applied; UpdateImageSize clears and refills its
    /// children. It stays null when the part is absent, and UpdateImageSize then does nothing.
    /// </summary>
    private Canvas _canvas;
    public static readonly DependencyProperty LargeCanvasContentSizeProperty;

    public static readonly DependencyProperty SmallCanvasContentSizeProperty;

    /// <summary>
    /// Bubbles from the bar on every Close call, including when IsCloseActionDisabled keeps the bar
    /// visible.
    /// </summary>
    public static readonly RoutedEvent CloseButtonClickEvent =
        EventManager.RegisterRoutedEvent(nameof(CloseButtonClick), RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(InfoBar));

    /// <summary>
    /// Identifies the <see cref="IsClosable" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsClosableProperty =
        DependencyProperty.Register(nameof(IsClosable), typeof(bool), typeof(InfoBar),
            new PropertyMetadata(false));

    /// <summary>
    /// Identifies the <see cref="Title" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title), typeof(string), typeof(InfoBar), new PropertyMetadata(""));

    /// <summary>
    /// Identifies the <see cref="RichTextSubtitle" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty RichTextSubtitleProperty =
        DependencyProperty.Register(nameof(RichTextSubtitle), typeof(object), typeof(InfoBar), new PropertyMetadata(null));

    /// <summary>
    /// Identifies the <see cref="BadgeContent" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty BadgeContentProperty =
        DependencyProperty.Register(nameof(BadgeContent), typeof(object), typeof(InfoBar), new PropertyMetadata(null),
            ValidateBadgeContentControl);

    /// <summary>
    /// Identifies the <see cref="Subtitle" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty SubtitleProperty =
        DependencyProperty.Register(nameof(Subtitle), typeof(string), typeof(InfoBar), new PropertyMetadata(null));

    /// <summary>
    /// Identifies the <see cref="BadgeState" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty BadgeStateProperty =
        DependencyProperty.Register(nameof(BadgeState), typeof(State), typeof(InfoBar), new PropertyMetadata());

    /// <summary>
    /// Identifies the <see cref="PrimaryActionControl" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty PrimaryActionControlProperty =
        DependencyProperty.Register(nameof(PrimaryActionControl), typeof(Control), typeof(InfoBar),
            new PropertyMetadata(null), ValidateActionControl);

    /// <summary>
    /// Identifies the <see cref="SecondaryActionControl" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty SecondaryActionControlProperty =
        DependencyProperty.Register(nameof(SecondaryActionControl), typeof(Control), typeof(InfoBar),
            new PropertyMetadata(null), ValidateActionControl);

    /// <summary>
    /// Identifies the <see cref="CanvasContent" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty CanvasContentProperty =
        DependencyProperty.Register(nameof(CanvasContent), typeof(IList), typeof(InfoBar), new PropertyMetadata(null));

    /// <summary>
    /// Identifies the <see cref="ContentSize" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty ContentSizeProperty =
        DependencyProperty.Register(nameof(ContentSize), typeof(ContentSize), typeof(InfoBar), new PropertyMetadata(ContentSize.Small));

    /// <summary>
    /// When true, Close still raises CloseButtonClick but leaves Visibility unchanged, leaving any
    /// hiding to handlers of that event.
    /// </summary>
    public static readonly DependencyProperty IsCloseActionDisabledProperty =
        DependencyProperty.Register(nameof(IsCloseActionDisabled), typeof(bool), typeof(InfoBar),
            new PropertyMetadata(false));

    /// <summary>
    ///     Identifies the <see cref="SubtitleMargin" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty SubtitleMarginProperty =
        DependencyProperty.Register(nameof(SubtitleMargin), typeof(Thickness), typeof(InfoBar),
            new PropertyMetadata());

    /// <summary>
    /// Both canvas sizes default to a 0 by 0 Size. LargeCanvasContentSize is applied to the canvas
    /// and its items when ContentSize is Large.
    /// </summary>
    static InfoBar()
    {
        LargeCanvasContentSizeProperty = DependencyProperty.Register
        (
            nameof(LargeCanvasContentSize),
            typeof(Size),
            typeof(InfoBar),
            new PropertyMetadata()
        );

        SmallCanvasContentSizeProperty = DependencyProperty.Register
        (
            nameof(SmallCanvasContentSize),
            typeof(Size),
            typeof(InfoBar),
            new PropertyMetadata()
        );

        DefaultStyleKeyProperty.OverrideMetadata(typeof(InfoBar),
            new FrameworkPropertyMetadata(typeof(InfoBar)));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new GenericAutomationPeer(this);
    }

    public ContentSize ContentSize
    {
        get => (ContentSize)this.GetValue(ContentSizeProperty);
        set => this.SetValue(ContentSizeProperty, value);
    }

    /// <summary>
    /// Defines a <see cref="InfoBar" /> instance.
    /// </summary>
    public InfoBar()
    {
        this.CanvasContent = new List<UIElement>();
    }

    /// <summary>
    /// Accepts null or a value whose exact type carries InfoBarControlAttribute; attributes on base
    /// classes are not consulted. Any other control throws instead of returning false, so setting
    /// PrimaryActionControl or SecondaryActionControl to an unmarked control fails at the setter.
    /// </summary>
    private static bool ValidateActionControl(object value)
    {
        if (value == null)
        {
            return true;
        }

        if (value.GetType().GetCustomAttributes(typeof(InfoBarControlAttribute), false).Any())
        {
            return true;
        }

        throw new RalsaFenArgumentException(string.Concat("[", value.GetType().FullName, "] cannot be info bar control"));
    }

    /// <summary>
    /// Same rule for badges, except that an Image is allowed without the attribute. Subclasses of
    /// Image pass as well, because the is test matches derived types.
    /// </summary>
    private static bool ValidateBadgeContentControl(object value)
    {
        if (value == null || value is Image)
        {
            return true;
        }

        if (value.GetType().GetCustomAttributes(typeof(InfoBarBadgeContentAttribute), false).Any())
        {
            return true;
        }

        throw new RalsaFenArgumentException(string.Concat("[", value.GetType().FullName,
            "] cannot be info bar badge control"));
    }

    public override void OnApplyTemplate()
    {
        // The close button is optional; a mouse click and a Space or Enter key-up each call Close.
        if (this.Template.FindName(CloseButtonAreaName, this) is IconButton closeButtonArea)
        {
            closeButtonArea.Click += (sender, _) => this.Close();
            closeButtonArea.PreviewKeyUp += (sender, args) =>
            {
                if (args.Key == Key.Space || args.Key == Key.Enter)
                {
                    this.Close();
                }
            };
        }

        // Direct cast: a missing part gives null, but a part with this name that is not a Canvas
        // throws InvalidCastException.
        this._canvas = (Canvas)this.Template.FindName(CanvasName, this);

        base.OnApplyTemplate();

        // Runs after base.OnApplyTemplate, so the canvas is filled from whatever CanvasContent
        // holds when the template is applied.
        this.UpdateImageSize();
    }

    private void Close()
    {
        // The event is raised before the IsCloseActionDisabled check, so listeners are notified
        // even when the bar stays visible.
        this.RaiseEvent(new RoutedEventArgs(CloseButtonClickEvent));

        if (this.IsCloseActionDisabled)
        {
            return;
        }

        // Collapsed rather than Hidden, so the bar also gives up its layout space.
        this.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Occurs when close button is clicked.
    /// </summary>
    public event RoutedEventHandler CloseButtonClick
    {
        add => this.AddHandler(CloseButtonClickEvent, value);
        remove => this.RemoveHandler(CloseButtonClickEvent, value);
    }

    public IList CanvasContent
    {
        get => (IList)this.GetValue(CanvasContentProperty);
        set => this.SetValue(CanvasContentProperty, value);
    }

    public Control SecondaryActionControl
    {
        get => (Control)this.GetValue(SecondaryActionControlProperty);
        set => this.SetValue(SecondaryActionControlProperty, value);
    }

    public Control PrimaryActionControl
    {
        get => (Control)this.GetValue(PrimaryActionControlProperty);
        set => this.SetValue(PrimaryActionControlProperty, value);
    }

    public State BadgeState
    {
        get => (State)this.GetValue(BadgeStateProperty);
        set => this.SetValue(BadgeStateProperty, value);
    }

    public string Title
    {
        get => (string)this.GetValue(TitleProperty);
        set => this.SetValue(TitleProperty, value);
    }

    public string Subtitle
    {
        get => (string)this.GetValue(SubtitleProperty);
        set => this.SetValue(SubtitleProperty, value);
    }

    public object RichTextSubtitle
    {
        get => this.GetValue(RichTextSubtitleProperty);
        set => this.SetValue(RichTextSubtitleProperty, value);
    }

    public object BadgeContent
    {
        get => this.GetValue(BadgeContentProperty);
        set => this.SetValue(BadgeContentProperty, value);
    }

    public bool IsClosable
    {
        get => (bool)this.GetValue(IsClosableProperty);
        set => this.SetValue(IsClosableProperty, value);
    }

    public Size LargeCanvasContentSize
    {
        get => (Size)this.GetValue(LargeCanvasContentSizeProperty);
        set => this.SetValue(LargeCanvasContentSizeProperty, value);
    }

    public Size SmallCanvasContentSize
    {
        get => (Size)this.GetValue(SmallCanvasContentSizeProperty);
        set => this.SetValue(SmallCanvasContentSizeProperty, value);
    }

    public bool IsCloseActionDisabled
    {
        get => (bool)this.GetValue(IsCloseActionDisabledProperty);
        set => this.SetValue(IsCloseActionDisabledProperty, value);
    }

    public Thickness SubtitleMargin
    {
        get => (Thickness)this.GetValue(SubtitleMarginProperty);
        set => this.SetValue(SubtitleMarginProperty, value);
    }

    private void UpdateImageSize()
    {
        if (this._canvas == null)
        {
            return;
        }

        // Children are cleared before each refill, so the canvas holds only the current
        // CanvasContent. Null or empty content collapses the canvas.
        this._canvas.Children.Clear();

        if (CanvasContent == null || CanvasContent.Count == 0)
        {
            this._canvas.Visibility = Visibility.Collapsed;
        }
        else
        {
            // Items are added through the IList<UIElement> view of CanvasContent, which the
            // constructor's List<UIElement> provides.
            this._canvas.Children.AddRange(CanvasContent as IList<UIElement>);

            // Small uses a fixed 100 by 100 size and Large uses LargeCanvasContentSize; any other
            // ContentSize leaves existing sizes alone. For example, with Large and
            // LargeCanvasContentSize 200,120, the canvas and each FrameworkElement item get Width
            // 200 and Height 120. OfType skips items that are not FrameworkElements.
            switch (this.ContentSize)
            {
                case ContentSize.Small:
                    this.ConsolidateCanvasSize(CanvasContent.OfType<FrameworkElement>(), new Size(100, 100));
                    break;
                case ContentSize.Large:
                    this.ConsolidateCanvasSize(CanvasContent.OfType<FrameworkElement>(),
                        this.LargeCanvasContentSize);
                    break;
            }

            this._canvas.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Sizes the canvas first, then each item, all to the same Width and Height.
    /// </summary>
    private void ConsolidateCanvasSize(IEnumerable<FrameworkElement> items, Size size)
    {
        this.SetSize(this._canvas, size);

        foreach (var item in items)
        {
            this.SetSize(item, size);
        }
    }

    /// <summary>
    /// Null elements are skipped. Width and Height are set as local values, which take precedence
    /// over values coming from a style.
    /// </summary>
    private void SetSize(FrameworkElement element, Size size)
    {
        if (element == null)
        {
            return;
        }

        element.Width = size.Width;
        element.Height = size.Height;
    }
}

/// <summary>
/// Marks the types accepted as action controls; only the exact marked type passes the check. Being
/// internal, it can be applied only where this assembly's internal types are visible.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
internal sealed class InfoBarControlAttribute : Attribute
{
}

/// <summary>
/// Public, so types outside the assembly can mark themselves as badge content; like the other
/// markers, it is not inherited by subclasses.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class InfoBarBadgeContentAttribute : Attribute
{
}
