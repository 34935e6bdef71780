/*
 * Implements a bar with a clickable header that shows or hides its Content. OnApplyTemplate looks
 * up named template parts and routes the header border's Click, plus the chevron button's click
 * and Enter key-up, to TryToggleIsExpanded. It also passes CanvasContent to an inner title bar and
 * splits CornerRadius into separate header and content radii. TryToggleIsExpanded is the one place
 * user input flips IsExpanded: it honours CanExpand and, for keyboard input, requires focus on the
 * header or the chevron. A header click also raises the bubbling Click routed event.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalsaFen.Controls.Controls.Bars.Accessibility;
using RalsaFen.Controls.Controls.Buttons;
using RalsaFen.Controls.Controls.Primitives;
using RalsaFen.Controls.Helpers;

namespace RalsaFen.Controls.Controls.Bars;
/// <summary>
/// Control that behaves like an expander panel.
/// </summary>
[System.Windows.Markup.ContentProperty(nameof(ExpanderBar.Content))]
public sealed class ExpanderBar : ControlBar
{
    /// <summary>
    /// Template part names resolved with Template.FindName in OnApplyTemplate. Only HeaderBorder is
    /// required; the other parts are skipped when absent.
    /// </summary>
    private const string HeaderBorder = "HeaderBorder";

    private const string ContentContainerName = "EventHandlingContainer";
    private const string ExpanderButton = "ExpanderChevronArea";
    private const string TitleBarName = "TitleBar";

    /// <summary>
    /// Set only when the template contains an IconButton named ExpanderChevronArea, and null
    /// otherwise; TryToggleIsExpanded reads it with null-conditional access.
    /// </summary>
    private Button _expanderButton;

    /// <summary>
    /// Bubbling event raised after every header-border click, whether or not the state changed, so
    /// parents see header clicks even while CanExpand is false.
    /// </summary>
    public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
        "Click",
        RoutingStrategy.Bubble,
        typeof(RoutedEventHandler),
        typeof(ExpanderBar));

    public static readonly DependencyProperty CanExpandProperty;

    public static readonly DependencyProperty ContentProperty;

    public static readonly DependencyProperty IsExpandedProperty;

    /// <summary>
    /// These internal radii are written by OnApplyTemplate from CornerRadius rather than set by
    /// callers.
    /// </summary>
    internal static readonly DependencyProperty ExpandedHeaderCornerRadiusProperty;
    internal static readonly DependencyProperty ExpandedContentCornerRadiusProperty;
    public static readonly DependencyProperty CustomHeaderProperty;
    public static readonly DependencyProperty ExpanderButtonVisibilityProperty;
    public static readonly DependencyProperty HeaderPaddingProperty;
    internal static readonly DependencyProperty ExpandedContentBorderThicknessProperty;
    public static readonly DependencyProperty HeaderHoverBackgroundProperty;
    public static readonly DependencyProperty HeaderPressBackgroundProperty;
    public static readonly DependencyProperty StickyContentProperty;
    public static readonly DependencyProperty UpperPanelsBorderThicknessProperty;
    public static readonly DependencyProperty IsBorderlessProperty;

    public Brush HeaderPressBackground
    {
        get => (Brush)this.GetValue(HeaderPressBackgroundProperty);
        set => this.SetValue(HeaderPressBackgroundProperty, value);
    }

    public Brush HeaderHoverBackground
    {
        get => (Brush)this.GetValue(HeaderHoverBackgroundProperty);
        set => this.SetValue(HeaderHoverBackgroundProperty, value);
    }

    /// <summary>
    /// Occurs when control was clicked.
    /// </summary>
    public event RoutedEventHandler Click
    {
        add => this.AddHandler(ClickEvent, value);
        remove => this.RemoveHandler(ClickEvent, value);
    }

    /// <summary>
    /// Gets or sets the padding value of the header.
    /// </summary>
    public Thickness HeaderPadding
    {
        get => (Thickness)this.GetValue(HeaderPaddingProperty);
        set => this.SetValue(HeaderPaddingProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="CanExpand"/> value.
    /// </summary>
    public bool CanExpand
    {
        get => (bool)this.GetValue(CanExpandProperty);
        set => this.SetValue(CanExpandProperty, value);
    }

    /// <summary>
    /// Gets or sets custom header.
    /// </summary>
    public object CustomHeader
    {
        get => this.GetValue(CustomHeaderProperty);
        set => this.SetValue(CustomHeaderProperty, value);
    }

    /// <summary>
    /// Gets or sets the corner radius of the expanded content part(border).
    /// </summary>
    internal CornerRadius ExpandedContentCornerRadius
    {
        get => (CornerRadius)this.GetValue(ExpandedContentCornerRadiusProperty);
        set => this.SetValue(ExpandedContentCornerRadiusProperty, value);
    }

    /// <summary>
    /// Gets or sets the corner radius of the expanded header part(border).
    /// </summary>
    internal CornerRadius ExpandedHeaderCornerRadius
    {
        get => (CornerRadius)this.GetValue(ExpandedHeaderCornerRadiusProperty);
        set => this.SetValue(ExpandedHeaderCornerRadiusProperty, value);
    }

    public Thickness ExpandedContentBorderThickness
    {
        get => (Thickness)this.GetValue(ExpandedContentBorderThicknessProperty);
        set => this.SetValue(ExpandedContentBorderThicknessProperty, value);
    }

    /// <summary>
    /// Gets or sets the content of the <see cref="ExpanderBar"/>.
    /// </summary>
    public object Content
    {
        get => this.GetValue(ContentProperty);
        set => this.SetValue(ContentProperty, value);
    }

    /// <summary>
    /// Gets or sets the value of the content collapse/expand state.
    /// </summary>
    public bool IsExpanded
    {
        get => (bool)this.GetValue(IsExpandedProperty);
        set => this.SetValue(IsExpandedProperty, value);
    }

    /// <summary>
    /// Control the visibility of the triangle button
    /// </summary>
    public Visibility ExpanderButtonVisibility
    {
        get => (Visibility)this.GetValue(ExpanderButtonVisibilityProperty);
        set => this.SetValue(ExpanderButtonVisibilityProperty, value);
    }

    /// <summary>
    /// Gets or sets content that will be placed at the very top of the element and
    /// will not be hidden, regardless of IsExpanded value.
    /// </summary>
    public object StickyContent
    {
        get => this.GetValue(StickyContentProperty);
        set => this.SetValue(StickyContentProperty, value);
    }

    /// <summary>
    /// Border thickness of the sticky panel and header panel.
    /// Sticky panel uses left, top and right borders,
    /// header panel uses left, top, right and bottom borders.
    /// </summary>
    public Thickness UpperPanelsBorderThickness
    {
        get => (Thickness)this.GetValue(UpperPanelsBorderThicknessProperty);
        set => this.SetValue(UpperPanelsBorderThicknessProperty, value);
    }

    /// <summary>
    /// Enables expander bar to display without borders.
    /// </summary>
    public bool IsBorderless
    {
        get => (bool)this.GetValue(IsBorderlessProperty);
        set => this.SetValue(IsBorderlessProperty, value);
    }

    /// <summary>
    /// Header part found in OnApplyTemplate; TryToggleIsExpanded checks its focus before a keyboard
    /// toggle.
    /// </summary>
    internal ClickAreaBorder HeaderBorderControl
    {
        get;
        private set;
    }

    /// <summary>
    /// Defaults: CanExpand true, IsExpanded false, ExpanderButtonVisibility Visible, IsBorderless
    /// false, and brushes and content null. Thickness and corner radius values start at their
    /// all-zero struct defaults.
    /// </summary>
    static ExpanderBar()
    {
        CanExpandProperty = DependencyProperty.Register
        (
            nameof(CanExpand),
            typeof(bool),
            typeof(ExpanderBar),
            new PropertyMetadata(true)
        );

        ContentProperty = DependencyProperty.Register
        (
            nameof(Content),
            typeof(object),
            typeof(ExpanderBar),
            new PropertyMetadata(null)
        );

        IsExpandedProperty = DependencyProperty.Register
        (
            nameof(IsExpanded),
            typeof(bool),
            typeof(ExpanderBar),
            new PropertyMetadata(false)
        );

        ExpandedHeaderCornerRadiusProperty = DependencyProperty.Register
        (
            nameof(ExpandedHeaderCornerRadius),
            typeof(CornerRadius),
            typeof(ExpanderBar),
            new PropertyMetadata()
        );

        ExpandedContentCornerRadiusProperty = DependencyProperty.Register
        (
            nameof(ExpandedContentCornerRadius),
            typeof(CornerRadius),
            typeof(ExpanderBar),
            new PropertyMetadata()
        );

        CustomHeaderProperty = DependencyProperty.Register
        (
            nameof(CustomHeader),
            typeof(object),
            typeof(ExpanderBar),
            new PropertyMetadata(null)
        );

        ExpanderButtonVisibilityProperty = DependencyProperty.Register
        (
            nameof(ExpanderButtonVisibility),
            typeof(Visibility),
            typeof(ExpanderBar),
            new PropertyMetadata(Visibility.Visible)
        );

        HeaderPaddingProperty = DependencyProperty.Register
        (
            nameof(HeaderPadding),
            typeof(Thickness),
            typeof(ExpanderBar),
            new PropertyMetadata()
        );

        ExpandedContentBorderThicknessProperty = DependencyProperty.Register
        (
            nameof(ExpandedContentBorderThickness),
            typeof(Thickness),
            typeof(ExpanderBar),
            new PropertyMetadata()
        );

        HeaderHoverBackgroundProperty = DependencyProperty.Register
        (
            nameof(HeaderHoverBackground),
            typeof(Brush),
            typeof(ExpanderBar),
            new PropertyMetadata(null)
        );

        HeaderPressBackgroundProperty = DependencyProperty.Register
        (
            nameof(HeaderPressBackground),
            typeof(Brush),
            typeof(ExpanderBar),
            new PropertyMetadata(null)
        );

        StickyContentProperty = DependencyProperty.Register
        (
            nameof(StickyContent),
            typeof(object),
            typeof(ExpanderBar),
            new PropertyMetadata(null)
        );

        UpperPanelsBorderThicknessProperty = DependencyProperty.Register
        (
            nameof(UpperPanelsBorderThickness),
            typeof(Thickness),
            typeof(ExpanderBar),
            new PropertyMetadata()
        );

        IsBorderlessProperty = DependencyProperty.Register
        (
            nameof(IsBorderless),
            typeof(bool),
            typeof(ExpanderBar),
            new PropertyMetadata(false)
        );

        DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpanderBar),
            new FrameworkPropertyMetadata(typeof(ExpanderBar)));
    }

    /// <inheritdoc />
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new ExpanderBarAutomationPeer(this);
    }

    /// <summary>
    /// Called after the <see cref="FrameworkElement.ApplyTemplate"/> method is called.
    /// </summary>
    public override void OnApplyTemplate()
    {
        // The content container is optional; its preview mouse-down handler suppresses clicks over
        // disabled content.
        if (this.Template.FindName(ContentContainerName, this) is FrameworkElement contentContainer)
        {
            contentContainer.PreviewMouseDown += this.OnContentContainerOnPreviewMouseDown;
        }

        // The as cast yields null when the part is missing or is not a ClickAreaBorder. The result
        // is passed to Guard.ThrowIfComponentNull with the part name before its Click event is
        // subscribed.
        this.HeaderBorderControl = this.Template.FindName(HeaderBorder, this) as ClickAreaBorder;

        Guard.ThrowIfComponentNull(this.HeaderBorderControl, HeaderBorder);

        this.HeaderBorderControl.Click += this.OnHeaderBorderClick;

        // The chevron button toggles on click, and on an Enter key-up whose key-down did not
        // already click it. Its reference is kept so that TryToggleIsExpanded can check its focus.
        if (this.Template.FindName(ExpanderButton, this) is IconButton expanderButton)
        {
            _expanderButton = expanderButton;
            expanderButton.PreviewKeyUp += this.OnExpanderButtonPreviewKeyUp;
            // A chevron click goes through the same TryToggleIsExpanded gate as a header click.
            expanderButton.Click += (_, _) => this.TryToggleIsExpanded();
        }

        // The optional inner title bar receives this bar's CanvasContent and has its template
        // applied at once, before base.OnApplyTemplate runs.
        if (this.Template.FindName(TitleBarName, this) is BaseBar titleBar)
        {
            titleBar.CanvasContent = this.CanvasContent;
            titleBar.ApplyTemplate();
        }

        base.OnApplyTemplate();

        // The header keeps only the top corners and the content only the bottom ones, so together
        // they form the outer shape. For example, CornerRadius 4,4,4,4 gives a header of 4,4,0,0
        // and content of 0,0,4,4 (TopLeft, TopRight, BottomRight, BottomLeft). Both are recomputed
        // only when the template is applied.
        this.ExpandedHeaderCornerRadius = new CornerRadius
        {
            TopLeft = this.CornerRadius.TopLeft,
            TopRight = this.CornerRadius.TopRight
        };

        this.ExpandedContentCornerRadius = new CornerRadius
        {
            BottomRight = this.CornerRadius.BottomRight,
            BottomLeft = this.CornerRadius.BottomLeft,
        };
    }

    /// <summary>
    /// Tunnelling handler. GetChildOfType supplies a Control under the container. If that control
    /// is disabled, marking the event handled stops the mouse-down from reaching later handlers
    /// that do not ask for handled events, including the bubbling MouseDown. When no Control is
    /// found, nothing is blocked.
    /// </summary>
    private void OnContentContainerOnPreviewMouseDown(object sender, MouseButtonEventArgs args)
    {
        if (sender is FrameworkElement contentContainer)
        {
            var control = contentContainer.GetChildOfType<Control>();

            if (control != null)
            {
                if (!control.IsEnabled)
                {
                    args.Handled = true;
                }
            }
        }
    }

    /// <summary>
    /// _expanderButton is non-null here, because this handler is subscribed only after the field is
    /// set.
    /// </summary>
    private void OnExpanderButtonPreviewKeyUp(object sender, KeyEventArgs args)
    {
        if (args.Key == Key.Enter && !this._expanderButton.IsPressed)
        {
            this.TryToggleIsExpanded();
        }
    }

    /// <summary>
    /// The toggle runs before Click is raised, so Click handlers read the new IsExpanded value.
    /// </summary>
    private void OnHeaderBorderClick(object sender, RoutedEventArgs args)
    {
        this.TryToggleIsExpanded();
        this.RaiseEvent(new RoutedEventArgs(ClickEvent));
    }

    private void TryToggleIsExpanded()
    {
        // CanExpand false blocks every toggle, from mouse and keyboard alike.
        if (!this.CanExpand)
        {
            return;
        }

        // This return applies only when the latest input came from the keyboard and both parts
        // exist without focus. A null part makes its ?.IsFocused == false comparison false, so a
        // template without a chevron lets keyboard toggles through. Mouse-driven toggles never
        // stop here.
        if (InputManager.Current.MostRecentInputDevice is KeyboardDevice && this.HeaderBorderControl?.IsFocused == false &&
            this._expanderButton?.IsFocused == false)
        {
            return;
        }

        // SetCurrentValue changes the value without replacing an existing binding or style source,
        // so a two-way binding on IsExpanded stays in place and receives the new value.
        this.SetCurrentValue(IsExpandedProperty, !this.IsExpanded);
    }
}
