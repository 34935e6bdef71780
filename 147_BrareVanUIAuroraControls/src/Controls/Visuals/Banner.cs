namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

/// <summary>
/// Represents a control that displays a notification banner.
/// </summary>
#pragma warning disable CA1010 // Collections should implement generic interface
[TemplatePart(Name = CloseButtonName, Type = typeof(Button))]
#pragma warning restore CA1010 // Collections should implement generic interface
public class Banner : Control, ICommandSource, ICornerRadius, IVersionedControl
{
    /// <summary>
    /// Must match the element name in the control template; the close button is looked up by this
    /// name.
    /// </summary>
    internal const string CloseButtonName = "CloseButton";

    /// <summary>
    /// Md comes first because SizeCoerceValueCallback uses the first entry as the fallback for
    /// unsupported sizes.
    /// </summary>
    private static readonly ComponentSize[] SupportedSizes = new[] { ComponentSize.Md, ComponentSize.Sm };

    /// <summary>
    /// Identifies the <see cref="Variant"/> dependency property that allows you to customize the background color of the banner.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty VariantProperty =
        DependencyProperty.Register(nameof(Variant),
            typeof(BannerVariant), typeof(Banner),
            new PropertyMetadata(BannerVariant.Promotion));

    /// <summary>
    /// Identifies the <see cref="Tagline"/> dependency property that allows you to specify the tagline text of the banner.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty TaglineProperty = DependencyProperty.Register(
        nameof(Tagline),
        typeof(string),
        typeof(Banner),
        new PropertyMetadata(default(string)));

    /// <summary>
    /// Identifies the <see cref="TaglineSlot"/> dependency property that allows you to specify custom content as the tagline of the banner.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty TaglineSlotProperty =
        DependencyProperty.Register(nameof(TaglineSlot), typeof(object), typeof(Banner));

    /// <summary>
    /// Identifies the <see cref="Heading"/>  dependency property that allows you to specify the heading text of the banner.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty HeadingProperty = DependencyProperty.Register(
        nameof(Heading),
        typeof(string),
        typeof(Banner),
        new PropertyMetadata(default(string)));

    /// <summary>
    /// Identifies the <see cref="SubHeading"/> dependency property that allows you to specify the sub-heading text of the banner.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty SubHeadingProperty = DependencyProperty.Register(
        nameof(SubHeading),
        typeof(string),
        typeof(Banner),
        new PropertyMetadata(default(string)));

    /// <summary>
    /// Identifies the <see cref="SubHeadingSlot"/> dependency property that allows you to specify custom content as the sub-heading of the banner.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty SubHeadingSlotProperty = DependencyProperty.Register(
        nameof(SubHeadingSlot),
        typeof(object),
        typeof(Banner),
        new PropertyMetadata(default, OnSubHeadingSlotChanged));

    /// <summary>
    /// Identifies the <see cref="HasSubHeadingSlot"/> dependency property which indicates if the <see cref="SubHeadingSlot"/> was assigned.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty HasSubHeadingSlotProperty = DependencyProperty.Register(
        nameof(HasSubHeadingSlot),
        typeof(bool),
        typeof(Banner),
        new PropertyMetadata(false));

    /// <summary>
    /// Identifies the <see cref="FooterSlot"/> dependency property that allows you to specify footer content that appears below the subheading.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty FooterSlotProperty =
        DependencyProperty.Register(nameof(FooterSlot), typeof(object), typeof(Banner));

    /// <summary>
    /// Identifies the <see cref="PrimaryButton"/> dependency property that allows you to specify the main action of the banner.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty PrimaryButtonProperty = DependencyProperty.Register(
        nameof(PrimaryButton),
        typeof(Buttons.Button),
        typeof(Banner),
        new PropertyMetadata(
            default(object?),
            static (_, _) => { },
            PrimaryButtonCoerceValueCallback));

    /// <summary>
    /// Identifies the <see cref="AppIconType"/> dependency property that allows you to specify the icon of your application.
    /// This property should only be used when creating banners for your own application, in which case it should be left empty.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty AppIconTypeProperty =
        DependencyProperty.Register(nameof(AppIconType), typeof(IconTypes?), typeof(Banner), new PropertyMetadata(null));

    /// <summary>
    /// Identifies the <see cref="IsOpen"/> dependency property that allows to control the visibility of the popup. True indicates that the popup will be opened;
    /// otherwise False. This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
        nameof(IsOpen),
        typeof(bool),
        typeof(Banner),
        new FrameworkPropertyMetadata(
            true,
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// Identifies the <see cref="Closable"/> dependency property that allows you to control whether the banner component can be closable.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty ClosableProperty = DependencyProperty.Register(
        nameof(Closable),
        typeof(bool),
        typeof(Banner),
        new PropertyMetadata(true));

    /// <summary>
    /// Identifies the <see cref="CloseCommand"/> dependency property that allows you to specify a command that is executed when the close button is clicked.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty CloseCommandProperty = DependencyProperty.Register(
        nameof(CloseCommand),
        typeof(ICommand),
        typeof(Banner),
        new PropertyMetadata((ICommand?)null!));

    /// <summary>
    /// Identifies the <see cref="CloseButtonAutomationName"/> dependency property that allows you to specify the close button's automation name (for screen readers).
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty CloseButtonAutomationNameProperty =
        DependencyProperty.Register(nameof(CloseButtonAutomationName),
            typeof(string), typeof(Banner), new PropertyMetadata("Close"));

    /// <summary>
    /// Identifies the <see cref="Size"/> dependency property that allows you to specify the size of the banner component.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
        nameof(Size),
        typeof(ComponentSize),
        typeof(Banner),
        new PropertyMetadata(
            ComponentSize.Lg,
            static (_, _) => { },
            SizeCoerceValueCallback));

    /// <summary>
    /// Identifies the <see cref="CornerRadius"/> dependency property. Indicates the corner radius assigned to the banner.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(Banner),
            new PropertyMetadata(
                default(CornerRadius),
                static (_, _) => { },
                CornerRadiusCoerceValueCallback));

    /// <summary>
    /// ClosedEvent - Occurs when the close icon is clicked.
    /// </summary>
    public static readonly RoutedEvent ClosedEvent =
        EventManager.RegisterRoutedEvent(nameof(Closed), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Banner));

    /// <summary>
    /// Click RoutedEvent.
    /// </summary>
    public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
        nameof(Click),
        RoutingStrategy.Bubble,
        typeof(RoutedEventHandler),
        typeof(Banner));

    /// <summary>
    /// Identifies the <see cref="IsPressed"/> dependency property. Indicates whether the Button is currently in a pressed state. This dependency property provides supporting
    /// functionality only and is not intended for use in application code. For more information about dependency
    /// properties, see <see href="https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/dependency-properties-overview">Dependency Properties Overview</see>.
    /// This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register(
        nameof(IsPressed),
        typeof(bool),
        typeof(Banner),
        new PropertyMetadata(false));

    /// <summary>
    /// Command Dependency Property.
    /// </summary>
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register(nameof(Command),
        typeof(ICommand), typeof(Banner),
        new FrameworkPropertyMetadata(OnCommandChanged));

    /// <summary>
    /// CommandParameter Dependency Property.
    /// </summary>
    public static readonly DependencyProperty CommandParameterProperty =
        DependencyProperty.Register(nameof(CommandParameter),
        typeof(object), typeof(Banner), new FrameworkPropertyMetadata(OnCommandParameterChanged));

    /// <summary>
    /// CommandTarget Dependency Property.
    /// </summary>
    public static readonly DependencyProperty CommandTargetProperty =
        DependencyProperty.Register(
            nameof(CommandTarget),
            typeof(IInputElement),
            typeof(Banner),
            new FrameworkPropertyMetadata(null));

    /// <summary>
    /// Kept so the click handler can be detached when the template is applied again.
    /// </summary>
    private Button? _closeButton;
    private bool _canExecute;

    /// <summary>
    /// Initializes static members of the <see cref="Banner"/> class.
    /// </summary>
    static Banner()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(Banner),
            new FrameworkPropertyMetadata(typeof(Banner)));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Banner"/> class.
    /// </summary>
    public Banner()
    {
        CoerceValue(SizeProperty);
    }

    /// <inheritdoc/>
    protected override AutomationPeer OnCreateAutomationPeer() => new BrareVan.UI.Aurora.Controls.Accessibility.GenericAutomationPeer(this);

    /// <summary>
    /// Re-runs IsEnabled coercion only when the flag actually flips, so repeated CanExecuteChanged
    /// notifications with the same answer do no work.
    /// </summary>
    private bool CanExecute
    {
        get => _canExecute;
        set
        {
            if (value != CanExecute)
            {
                _canExecute = value;
                CoerceValue(IsEnabledProperty);
            }
        }
    }

    /// <summary>
    /// Gets or sets the variant, defining a unique appearance for a particular purpose.
    /// This is a dependency property.
    /// </summary>
    public BannerVariant Variant
    {
        get => (BannerVariant)GetValue(VariantProperty);
        set => SetValue(VariantProperty, value);
    }

    /// <summary>
    /// Gets or sets the tagline as a <see cref="string"/>.
    /// To specify custom tagline content, use the <see cref="TaglineSlot"/> dependency property instead.
    /// This is a dependency property.
    /// </summary>
    public string? Tagline
    {
        get => (string)GetValue(TaglineProperty);
        set => SetValue(TaglineProperty, value);
    }

    /// <summary>
    /// Gets or sets the tagline slot for custom tagline content.
    /// If both <see cref="TaglineSlot"/> and <see cref="Tagline"/> are set, the <see cref="TaglineSlot"/> takes precedence.
    /// This is a dependency property.
    /// </summary>
    public object TaglineSlot
    {
        get => GetValue(TaglineSlotProperty);
        set => SetValue(TaglineSlotProperty, value);
    }

    /// <summary>
    /// Gets or sets the heading text.
    /// This is a dependency property.
    /// </summary>
    public string Heading
    {
        get => (string)GetValue(HeadingProperty);
        set => SetValue(HeadingProperty, value);
    }

    /// <summary>
    /// Gets or sets the subheading text.
    /// This is a dependency property.
    /// </summary>
    public string SubHeading
    {
        get => (string)GetValue(SubHeadingProperty);
        set => SetValue(SubHeadingProperty, value);
    }

    /// <summary>
    /// Gets or sets the subheading slot for custom subheading content.
    /// This is a dependency property.
    /// </summary>
    public object SubHeadingSlot
    {
        get => GetValue(SubHeadingSlotProperty);
        set => SetValue(SubHeadingSlotProperty, value);
    }

    /// <summary>
    /// Gets or sets the footer slot for custom footer content.
    /// This is a dependency property.
    /// </summary>
    public object FooterSlot
    {
        get => GetValue(FooterSlotProperty);
        set => SetValue(FooterSlotProperty, value);
    }

    /// <summary>
    /// Gets or sets the icon of the application.
    /// This is a dependency property.
    /// </summary>
    public IconTypes? AppIconType
    {
        get => (IconTypes?)GetValue(AppIconTypeProperty);
        set => SetValue(AppIconTypeProperty, value);
    }

    /// <summary>
    /// Gets a value indicating whether has subheading slot.
    /// </summary>
    public bool HasSubHeadingSlot
    {
        get => (bool)GetValue(HasSubHeadingSlotProperty);
        set => SetValue(HasSubHeadingSlotProperty, value);
    }

    /// <summary>
    /// Gets or sets the size, defining different sizes for components.
    /// This is a dependency property.
    /// </summary>
    public ComponentSize Size
    {
        get => (ComponentSize)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether is open.
    /// This is a dependency property.
    /// </summary>
    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the banner can be closed.
    /// This is a dependency property.
    /// </summary>
    public bool Closable
    {
        get => (bool)GetValue(ClosableProperty);
        set => SetValue(ClosableProperty, value);
    }

    /// <summary>
    /// Gets or sets Command property.
    /// </summary>
    [System.ComponentModel.Bindable(true)]
    [System.ComponentModel.Category("Action")]
    [System.Windows.Localizability(System.Windows.LocalizationCategory.NeverLocalize)]
    public ICommand CloseCommand
    {
        get => (ICommand)GetValue(CloseCommandProperty);
        set => SetValue(CloseCommandProperty, value);
    }

    public string CloseButtonAutomationName
    {
        get => (string)GetValue(CloseButtonAutomationNameProperty);
        set => SetValue(CloseButtonAutomationNameProperty, value);
    }

    /// <summary>
    /// Occurs when the close icon is clicked.
    /// </summary>
    public event RoutedEventHandler Closed
    {
        add => AddHandler(ClosedEvent, value);
        remove => RemoveHandler(ClosedEvent, value);
    }

    /// <summary>
    /// Occurs when Button is pressed and then released.
    /// This is a routed event.
    /// </summary>
    public event RoutedEventHandler Click
    {
        add => AddHandler(ClickEvent, value);
        remove => RemoveHandler(ClickEvent, value);
    }

    /// <summary>
    /// Gets a value indicating whether is pressed.
    /// </summary>
    public bool IsPressed
    {
        get => (bool)GetValue(IsPressedProperty);
        private set => SetValue(IsPressedProperty, value);
    }

    /// <inheritdoc />
    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    /// <summary>
    /// Gets or sets a command to be invoked when the button is
    /// executed (clicked, according to its <seealso cref="ButtonBase"/>).
    /// </summary>
    [System.ComponentModel.Bindable(true)]
    [System.ComponentModel.Category("Action")]
    [System.Windows.Localizability(System.Windows.LocalizationCategory.NeverLocalize)]
    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    /// <summary>
    /// Gets or sets a parameter to pass to Command.
    /// </summary>
    [System.ComponentModel.Bindable(true)]
    [System.ComponentModel.Category("Action")]
    [System.Windows.Localizability(System.Windows.LocalizationCategory.NeverLocalize)]
    public object? CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    /// <summary>
    /// Gets or sets element on which to raise the specified command.
    /// </summary>
    [System.ComponentModel.Bindable(true)]
    [System.ComponentModel.Category("Action")]
    public IInputElement? CommandTarget
    {
        get => (IInputElement)GetValue(CommandTargetProperty);
        set => SetValue(CommandTargetProperty, value);
    }

    /// <summary>
    /// Keeps HasSubHeadingSlot in step with the slot: true for any non-null content, false once it
    /// is cleared.
    /// </summary>
    private static void OnSubHeadingSlotChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is Banner banner)
        {
            banner.HasSubHeadingSlot = e.NewValue is not null;
        }
    }

    /// <summary>
    /// Gets or sets the primary button.
    /// This is a dependency property.
    /// </summary>
    public Buttons.Button PrimaryButton
    {
        get => (Buttons.Button)GetValue(PrimaryButtonProperty);
        set => SetValue(PrimaryButtonProperty, value);
    }

    /// <inheritdoc/>
    public override void OnApplyTemplate()
    {
        // The old button's handler is removed before the new one is stored. Otherwise a reapplied
        // template would leave the old button wired and a stale reference kept. The weak handler
        // means the template button does not keep the banner alive. If the template has no
        // CloseButton, the previous one stays hooked.
        if (Template.FindName(CloseButtonName, this) is Button closeButton)
        {
            if (_closeButton != null)
            {
                WeakEventManager<Button, RoutedEventArgs>.RemoveHandler(_closeButton, nameof(Button.Click), OnCloseButtonClick);
            }

            _closeButton = closeButton;
            WeakEventManager<Button, RoutedEventArgs>.AddHandler(_closeButton, nameof(Button.Click), OnCloseButtonClick);
        }

        base.OnApplyTemplate();
    }

    /// <inheritdoc/>
    protected override void OnLostMouseCapture(MouseEventArgs e)
    {
        base.OnLostMouseCapture(e);
        // Only capture lost by the banner itself resets pressed state; capture events from
        // elsewhere are ignored.
        if (e.OriginalSource == this)
        {
            IsPressed = false;
        }
    }

    /// <inheritdoc/>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        // Only while this banner holds capture and the left button is still down; otherwise
        // pressed state is left to button-up and lost capture.
        if (IsMouseCaptured && Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
        {
            UpdateIsPressed();
            e.Handled = true;
        }
    }

    /// <inheritdoc/>
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);

        // Presses that start in a nested command source such as the primary or close button are
        // left to that control, so they neither press nor click the banner.
        if (IsClickFromChildInteractiveElement(e))
        {
            return;
        }

        if (e.ButtonState != MouseButtonState.Pressed)
        {
            return;
        }

        // Capture keeps move and button-up events coming to the banner after the pointer leaves
        // it, so the pressed state can be tracked and released.
        CaptureMouse();

        if (!IsMouseCaptured)
        {
            return;
        }

        if (e.ButtonState == MouseButtonState.Pressed)
        {
            if (!IsPressed)
            {
                IsPressed = true;
            }
        }
        else
        {
            ReleaseMouseCapture();
        }
    }

    /// <inheritdoc/>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        // Mirrors the check on button-down. A release over a child command source must not release
        // capture or click the banner, and it is not marked handled.
        if (IsClickFromChildInteractiveElement(e))
        {
            base.OnMouseLeftButtonUp(e);
            return;
        }

        // Marked handled before the click runs, so ancestors do not also act on this release.
        e.Handled = true;

        // Read before releasing capture, because ReleaseMouseCapture raises LostMouseCapture, and
        // OnLostMouseCapture clears IsPressed. Reading it afterwards would always see false, and
        // no click would ever fire.
        var wasPressed = IsPressed;
        if (IsMouseCaptured)
        {
            ReleaseMouseCapture();
        }

        // A click fires only if the pointer was still over the banner at release. Dragging out
        // clears IsPressed through UpdateIsPressed, which cancels the click.
        if (wasPressed)
        {
            OnClick();
            IsPressed = false;
        }

        base.OnMouseLeftButtonUp(e);
    }

    /// <inheritdoc/>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Return and Space are marked handled even when they come from a focused child, but only
        // the banner's own focus triggers the click. The base handler is not called.
        if (e.Key == Key.Return || e.Key == Key.Space)
        {
            e.Handled = true;
            if (e.OriginalSource == this)
            {
                OnClick();
            }
        }
    }

    /// <summary>
    /// The Click event is raised before the command runs, so handlers see the click first.
    /// </summary>
    private void OnClick()
    {
        RaiseEvent(new RoutedEventArgs(ClickEvent, this));

        this.ExecuteCommandSource();
    }

    /// <summary>
    /// Returns true if an ICommandSource sits between the click source and this banner in the
    /// visual tree. A null or non-DependencyObject source counts as not from a child.
    /// </summary>
    private bool IsClickFromChildInteractiveElement(MouseButtonEventArgs e)
    {
        var originalSource = e.OriginalSource as DependencyObject;

        if (originalSource == null)
        {
            return false;
        }

        // Walk up the visual tree from the click source up until we
        // encounter a button, indicating that the click may have come from a
        // child control such as a ScrollBar in a ListBox.
        for (var dependencyObject = originalSource;
             dependencyObject != null && dependencyObject != this;
             dependencyObject = VisualTreeHelper.GetParent(dependencyObject))
        {
            if (dependencyObject is ICommandSource)
            {
                return true;
            }

            // VisualTreeHelper.GetParent accepts only Visual or Visual3D. For a source that is
            // neither, such as a text element, the walk stops and the click is treated as the
            // banner's own.
            if (dependencyObject is not Visual and not System.Windows.Media.Media3D.Visual3D)
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Tracks whether the captured pointer is still inside the banner, turning IsPressed off when
    /// it leaves and back on when it returns. The property is set only when it changes.
    /// </summary>
    private void UpdateIsPressed()
    {
        var point = Mouse.PrimaryDevice.GetPosition(this);
        if (this.IsPointInsideElementScope(point))
        {
            if (!IsPressed)
            {
                IsPressed = true;
            }
        }
        else if (IsPressed)
        {
            IsPressed = false;
        }
    }

    private void OnCommandChanged(ICommand? oldCommand, ICommand? newCommand)
    {
        if (oldCommand != null)
        {
            UnhookCommand(oldCommand);
        }

        if (newCommand != null)
        {
            HookCommand(newCommand);
        }
    }

    private void UnhookCommand(ICommand command)
    {
        CanExecuteChangedEventManager.RemoveHandler(command, OnCanExecuteChanged);
        // Runs after the property already holds the new command, so the result reflects the new
        // command (or false if it was cleared), not the old one.
        UpdateCanExecute();
    }

    private void HookCommand(ICommand command)
    {
        // CanExecuteChangedEventManager holds the handler weakly, so a long-lived command does not
        // keep this banner alive.
        CanExecuteChangedEventManager.AddHandler(command, OnCanExecuteChanged);
        UpdateCanExecute();
    }

    private void OnCanExecuteChanged(object? sender, EventArgs e) => UpdateCanExecute();

    private void UpdateCanExecute()
    {
        // Without a Command this is always false. The command-source helper evaluates the current
        // Command, CommandParameter and CommandTarget.
        CanExecute = Command != null && this.CanExecuteCommandSource();
    }

    /// <summary>
    /// Both values may be null when a command is first set or cleared; the instance method skips
    /// the null side.
    /// </summary>
    private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((Banner)d)
        .OnCommandChanged((ICommand)e.OldValue, (ICommand)e.NewValue);

    /// <summary>
    /// A new parameter can change the command's CanExecute answer, so it is re-evaluated.
    /// </summary>
    private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((Banner)d)
        .UpdateCanExecute();

    private void OnCloseButtonClick(object? sender, RoutedEventArgs e)
    {
        // When Closable is false, clicking close does nothing: IsOpen stays true and neither the
        // event nor the command runs.
        if (!Closable)
        {
            return;
        }

        // SetCurrentValue keeps any binding on IsOpen, which is two-way by default, so the change
        // flows back to the source instead of replacing the binding.
        SetCurrentValue(IsOpenProperty, false);
        RaiseEvent(new RoutedEventArgs(ClosedEvent, this));

        // The close command is always queried and executed with a null parameter, after IsOpen is
        // cleared and Closed is raised. A null command is skipped.
        if (CloseCommand?.CanExecute(null) ?? false)
        {
            CloseCommand.Execute(null);
        }
    }

    /// <summary>
    /// Changes the button instance that was passed in: its Appearance becomes Fill and its Variant
    /// becomes Accent. The button is left untouched if either one already holds, so a Fill button
    /// with another variant keeps that variant. Null, a value that is not a Buttons.Button, or an
    /// owner that is not a Banner pass through unchanged.
    /// </summary>
    private static object? PrimaryButtonCoerceValueCallback(DependencyObject d, object? baseValue)
    {
        if (baseValue is not Buttons.Button bannerButton ||
            d is not Banner ||
            bannerButton.Variant is Shared.Variant.Accent ||
            bannerButton.Appearance == Shared.Appearance.Fill)
        {
            return baseValue;
        }

        bannerButton.Appearance = Shared.Appearance.Fill;
        bannerButton.Variant = Shared.Variant.Accent;

        return bannerButton;
    }

    /// <summary>
    /// Any size outside SupportedSizes falls back to the first entry, Md, so the registered default
    /// Lg always resolves to Md. An explicit Sm is kept, and Lg or any other value set later
    /// becomes Md.
    /// </summary>
    private static object SizeCoerceValueCallback(DependencyObject d, object baseValue)
    {
        if (baseValue is ComponentSize size &&
            SupportedSizes.Contains(size))
        {
            return baseValue;
        }

        return SupportedSizes.First();
    }

    /// <summary>
    /// Radius is limited only when capping is turned on for this element. Values already within
    /// range, or non-CornerRadius values, are returned as given.
    /// </summary>
    private static object? CornerRadiusCoerceValueCallback(DependencyObject d, object baseValue)
    {
        if (d.GetIsCornerRadiusCapped() &&
            baseValue is CornerRadius cornerRadius)
        {
            if (!d.IsCornerRadiusWithinRange(cornerRadius))
            {
                return d.CapCornerRadius(cornerRadius);
            }
        }

        return baseValue;
    }

    /// <summary>
    /// Gets the version of this control.
    /// </summary>
    public Version Version => new Version(1, 3);
}
