using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RalsaFen.Controls.Controls.Bars.Accessibility;
using RalsaFen.Controls.Controls.Buttons;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.Navigation;
using RalsaFen.Controls.Controls.Primitives;
using RalsaFen.Controls.Helpers;

namespace RalsaFen.Controls.Controls.Bars;

/// <summary>
/// <see cref="NavigationBar" /> is a <see cref="ControlBar" /> that is meant to be used
/// to navigate between views within an application.
/// This control always has row and column spans of 2, and will also be narrated
/// as their own control type even though it is styled as a <see cref="ControlBar" />.
/// </summary>
[System.Windows.Markup.ContentProperty("Control")]
public class NavigationBar : ControlBar
{
    /// <summary>
    /// The routed event that is raised when the user clicks the main border of the control.
    /// </summary>
    public static readonly RoutedEvent NavigationClickEvent = EventManager.RegisterRoutedEvent(
        "NavigationClick",
        RoutingStrategy.Bubble,
        typeof(NavigationEventHandler),
        typeof(NavigationBar)
    );

    /// <summary>
    /// Template part names looked up in OnApplyTemplate; they must match the x:Name values in the
    /// control template or the lookups return null.
    /// </summary>
    private const string HeaderRootName = "Border";
    private const string ContentContainerName = "EventHandlingContainer";

    /// <summary>
    /// Name of the button which acts as the arrow on a <see cref="NavigationBar" /> control.
    /// </summary>
    private const string NavigationArrow = "NavigationChevronAreaIcon";

    /// <summary>
    /// Name of the Title/Description bar on a <see cref="NavigationBar" /> control.
    /// </summary>
    private const string TitleBarName = "TitleBar";

    /// <summary>
    /// Identifies the <design>IsCropped</design> dependency property which is used to determine if the header
    /// section has been cropped to the size of it's contents, but also resizes top/left corners to
    /// match the parent control.
    /// </summary>
    public static readonly DependencyProperty IsCroppedProperty = DependencyProperty.Register(
        "IsCropped",
        typeof(bool),
        typeof(NavigationBar),
        new PropertyMetadata(false)
    );

    /// <summary>
    /// Identifies the <design>Target</design> dependency property which is used to send back an <see cref="IBreadcrumb" />
    /// this can be used to populate a breadcrumb control, or otherwise as an identifier for which control was clicked.
    /// </summary>
    public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(
        "Target",
        typeof(IBreadcrumb),
        typeof(NavigationBar),
        new PropertyMetadata(null)
    );

    /// <summary>
    /// Identifies the <design>RightSideIcon</design> dependency property which is used to hold an <see cref="Icon" />
    /// value to be displayed at the bottom of the content side, as defined by the <see cref="NavigationBarDockPanel.IsContentInFirstRow" />.
    /// </summary>
    public static readonly DependencyProperty RightSideIconProperty = DependencyProperty.Register(
        "RightSideIcon",
        typeof(Icon),
        typeof(NavigationBar),
        new PropertyMetadata(null)
    );
    
    /// <summary>
    /// Registered with an empty-string default, so the getter returns "" rather than null until a
    /// value is set.
    /// </summary>
    public static readonly DependencyProperty NavigationIdentifierTooltipTextProperty = DependencyProperty.Register(
        nameof(NavigationIdentifierTooltipText),
        typeof(string),
        typeof(NavigationBar),
        new PropertyMetadata("")
    );

    /// <summary>
    /// Initializes a new instance of the <see cref="NavigationBar" /> class.
    /// </summary>
    static NavigationBar()
    {
        // Without this override the control would pick up the ControlBar default style instead of
        // its own template.
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
            typeof(NavigationBar),
            new FrameworkPropertyMetadata(typeof(NavigationBar))
        );
    }
    
    /// <summary>
    /// Tooltip text for the navigation identifier; exposed as a dependency property so the template
    /// can bind to it.
    /// </summary>
    public string NavigationIdentifierTooltipText
    {
        get => (string) this.GetValue(NavigationIdentifierTooltipTextProperty);
        set => this.SetValue(NavigationIdentifierTooltipTextProperty, value);
    }
    
    /// <summary>
    /// Occurs when a user clicks anywhere on the <see cref="NavigationBar" /> except the <see cref="TitleBar" /> area.
    /// </summary>
    public event NavigationEventHandler NavigationClick
    {
        // Handlers attach through the routed event system, so listeners higher in the tree receive
        // the bubbled event as well.
        add => this.AddHandler(NavigationClickEvent, value);
        remove => this.RemoveHandler(NavigationClickEvent, value);
    }

    /// <summary>
    /// Gets or sets a value to signify the control should crop the whole control out so only the control header is visible.
    /// </summary>
    public bool IsCropped
    {
        get => (bool)this.GetValue(IsCroppedProperty);
        set => this.SetValue(IsCroppedProperty, value);
    }

    /// <summary>
    /// Gets or sets an Icon to be shown if <see cref="NavigationBarDockPanel.IsContentInFirstRow" /> is true.
    /// </summary>
    public Icon RightSideIcon
    {
        get => (Icon)this.GetValue(RightSideIconProperty);
        set => this.SetValue(RightSideIconProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="IBreadcrumb" /> object which will be sent back in the <see cref="NavigationClickEvent" />.
    /// </summary>
    public IBreadcrumb Target
    {
        get => (IBreadcrumb)this.GetValue(TargetProperty);
        set => this.SetValue(TargetProperty, value);
    }

    /// <inheritdoc/>
    public override void OnApplyTemplate()
    {
        // Cancel event when disabled, but disabled controls inside still highlight on mouse hover
        // This allows the disabled controls to be interactive, but not the parent control
        if ((this.Template.FindName(ContentContainerName, this) as FrameworkElement) is { } contentContainer)
        {
            // A disabled child swallows the mouse-down here so the bar does not navigate, while
            // the child itself still gets hover styling.
            contentContainer.PreviewMouseDown += (sender, args) =>
            {
                // Only the first Control found under the container is checked; other disabled
                // descendants do not cancel the press.
                if (contentContainer.GetChildOfType<Control>() is { IsEnabled: false })
                {
                    args.Handled = true;
                }
            };
        }

        // The header border is required: Guard throws when it is missing, whereas the arrow and
        // title bar parts are optional.
        var root = this.Template.FindName(HeaderRootName, this) as ClickAreaBorder;
        Guard.ThrowIfComponentNull(root, HeaderRootName);
        root.Click += OnMouseClickNavigate;
        // The header's Click already navigates on Space or Enter at key down, so its key-up is only
        // kept from the bar's handler, which navigates for the bar itself; Space or Enter raises
        // NavigationClick once per key press.
        root.KeyUp += (sender, args) => args.Handled |= args.Key == Key.Space || args.Key == Key.Enter;
        this.KeyUp += OnKeyUpNavigate;

        // The arrow button navigates the same way as the header, but a template may omit it.
        var arrowIcon = this.Template.FindName(NavigationArrow, this) as IconButton;
        if (arrowIcon != null)
        {
            arrowIcon.Click += OnMouseClickNavigate;
            // The button's own Click already navigates on Space or Enter, so its key-up only needs
            // to be kept from the bar's handler; the button still sees it and leaves its pressed state.
            arrowIcon.KeyUp += (sender, args) => args.Handled |= args.Key == Key.Space || args.Key == Key.Enter;
        }

        // This control does not render the UI for the title/description in a traditional manner
        // since it does not fit the control template parts exactly as described in ControlBar.
        // Instead, the title/description row is collapsed hidden and populated by hand using this special control.
        // In doing so, we need to hand-off the data provided in ControlBar to that special control.
        if (this.Template.FindName(TitleBarName, this) is BaseBar titleBar)
        {
            // CanvasContent must be handed over before ApplyTemplate so the title bar builds its
            // template with the content already present.
            titleBar.CanvasContent = this.CanvasContent;
            titleBar.ApplyTemplate();
        }

        // Base template handling runs last, after this control's own parts have been wired.
        base.OnApplyTemplate();
    }

    /// <inheritdoc/>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        // The custom peer reports the navigation bar as its own invokable control type instead of
        // a plain ControlBar.
        return new NavigationBarAutomationPeer(this);
    }

    private void OnMouseClickNavigate(object? sender, RoutedEventArgs e)
    {
        // Target may be null; the event is raised with it unchanged.
        this.RaiseEvent(new NavigationEventArgs(NavigationClickEvent, this.Target));
    }

    private void OnKeyUpNavigate(object? sender, KeyEventArgs e)
    {
        // Only Space and Enter count as activation, matching button behaviour; every other key is
        // ignored.
        if (e.Key == Key.Space || e.Key == Key.Enter)
        {
            this.RaiseEvent(new NavigationEventArgs(NavigationClickEvent, this.Target));
            e.Handled = true;
        }
    }
}
