/*
 * Builds a popup window on top of MelranexWindow with a title bar, optional back and forward
 * arrows, footer content, an info bar and a checkbox, whose options are dependency properties;
 * XAML child content goes to PopupWindowContent. After base initialization its own
 * PopupWindowStyle replaces the generic window style. Once the template is applied, clicks on the
 * optional arrow buttons and the required title bar's close button are re-raised as this window's
 * ForwardArrowClick, BackwardArrowClick and CloseButtonClicked routed events. Unlike its base,
 * which positions the window once, it re-centres on every render size change, and Escape closes
 * through the title bar unless TitleBarButtonsLayout is None.
 */
using RalsaFen.Controls.Controls.Bars;
using RalsaFen.Controls.Controls.Buttons;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.TitleBar;
using RalsaFen.Controls.Helpers;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Control = System.Windows.Controls.Control;

namespace RalsaFen.Controls.Controls.Window.PopupWindow;

[System.Windows.Markup.ContentProperty(nameof(PopupWindowContent))]
public class PopupWindow : MelranexWindow
{
    private const string PathToPopupWindow = "pack://application:,,,/BrareVan.UI.Controls;component/Styles/Window/PopupWindow/PopupWindow.xaml";
    /// <summary>
    /// Starting value of BodyHeight, used until a caller or style sets another.
    /// </summary>
    private const double DefaultBodyHeight = 478;
    private const string PopupWindowStyleName = "PopupWindowStyle";
    private const string ForwardArrowButton = "ForwardArrowButton";
    private const string BackwardsArrowButton = "BackwardsArrowButton";
    private const string TitleBarName = "TitleBar";

    /// <summary>
    /// Assigned in OnApplyTemplate; before that it is null despite the default! initializer, which
    /// is why OnPreviewKeyDown reaches it through the null-conditional operator.
    /// </summary>
    private TitleBar.TitleBar _titleBar = default!;

    #region properties
    public static readonly DependencyProperty PopupWindowContentProperty =
        DependencyProperty.Register(
            nameof(PopupWindowContent),
            typeof(object),
            typeof(PopupWindow),
            new PropertyMetadata(null));

    /// <summary>
    /// Unlike the Dialog button properties, these have no change callback, so assigned buttons keep
    /// their own horizontal alignment.
    /// </summary>
    public static readonly DependencyProperty PrimaryButtonProperty =
        DependencyProperty.Register(
            nameof(PrimaryButton),
            typeof(StandardButton),
            typeof(PopupWindow),
            new PropertyMetadata(null));

    public static readonly DependencyProperty SecondaryButtonProperty =
        DependencyProperty.Register(
            nameof(SecondaryButton),
            typeof(StandardButton),
            typeof(PopupWindow),
            new PropertyMetadata(null));

    public static readonly DependencyProperty IsLargeProperty =
        DependencyProperty.Register(
            nameof(IsLarge),
            typeof(bool),
            typeof(PopupWindow),
            new PropertyMetadata(false));

    /// <summary>
    /// Read by OnPreviewKeyDown: the value None turns off closing with Escape.
    /// </summary>
    public static readonly DependencyProperty TitleBarButtonsLayoutProperty =
        DependencyProperty.Register(
            nameof(TitleBarButtonsLayout),
            typeof(TitleBarButtonsLayout),
            typeof(PopupWindow),
            new PropertyMetadata(TitleBarButtonsLayout.CloseMaximizeRestoreMinimize));

    public static readonly DependencyProperty ShowNavigationProperty =
        DependencyProperty.Register(
            nameof(ShowNavigation),
            typeof(bool),
            typeof(PopupWindow),
            new PropertyMetadata(false));

    public static readonly DependencyProperty HyperLinkTextBlockProperty =
        DependencyProperty.Register(
            nameof(HyperLinkTextBlock),
            typeof(TextBlock),
            typeof(PopupWindow),
            new PropertyMetadata(null));

    public static readonly DependencyProperty FooterLayoutTypeProperty =
        DependencyProperty.Register(
            nameof(FooterLayoutType),
            typeof(PopupWindowFooterLayoutType),
            typeof(PopupWindow),
            new PropertyMetadata(PopupWindowFooterLayoutType.ButtonsOnly));

    /// <summary>
    /// InfoBar holds the bar element and ShowInfoBar is a separate flag; setting one does not
    /// change the other.
    /// </summary>
    public static readonly DependencyProperty InfoBarProperty =
        DependencyProperty.Register(
            nameof(InfoBar),
            typeof(InfoBar),
            typeof(PopupWindow),
            new PropertyMetadata(null));

    public static readonly DependencyProperty ShowInfoBarProperty =
        DependencyProperty.Register(
            nameof(ShowInfoBar),
            typeof(bool),
            typeof(PopupWindow),
            new PropertyMetadata(false));

    /// <summary>
    /// Checkbox text, tooltip, checked state and enabled state are stored values with no change
    /// callbacks.
    /// </summary>
    public static readonly DependencyProperty CheckboxTextProperty =
        DependencyProperty.Register(
            nameof(CheckboxText),
            typeof(string),
            typeof(PopupWindow),
            new PropertyMetadata(null));

    public static readonly DependencyProperty CheckboxToolTipTextProperty =
        DependencyProperty.Register(
            nameof(CheckboxToolTipText),
            typeof(string),
            typeof(PopupWindow),
            new PropertyMetadata(null));

    public static readonly DependencyProperty IsCheckedProperty =
        DependencyProperty.Register(
            nameof(IsChecked),
            typeof(bool),
            typeof(PopupWindow),
            new PropertyMetadata(false));

    public static readonly DependencyProperty IsCheckBoxEnabledProperty =
        DependencyProperty.Register(
            nameof(IsCheckBoxEnabled),
            typeof(bool),
            typeof(PopupWindow),
            new PropertyMetadata(false));

    #endregion

    #region events
    /// <summary>
    /// Both navigation events bubble and carry plain RoutedEventArgs; OnApplyTemplate raises them
    /// from the template's arrow buttons, so they are never raised when the template lacks those
    /// buttons.
    /// </summary>
    public static readonly RoutedEvent ForwardArrowClickEvent =
        EventManager.RegisterRoutedEvent(
            nameof(ForwardArrowClick),
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(PopupWindow));

    public static readonly RoutedEvent BackwardArrowClickEvent =
        EventManager.RegisterRoutedEvent(
            nameof(BackwardArrowClick),
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(PopupWindow));

    /// <summary>
    /// Kept private, so outside code subscribes through the CloseButtonClicked CLR event; the same
    /// identifier is also handed to the title bar's Close when Escape is pressed.
    /// </summary>
    private static readonly RoutedEvent CloseButtonClickedEvent = EventManager.RegisterRoutedEvent(
            nameof(CloseButtonClicked),
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(PopupWindow));
    #endregion

    #region event handlers
    /// <summary>
    /// Subscriptions go through AddHandler, so handlers live in this window's routed event store
    /// rather than in a delegate field.
    /// </summary>
    public event RoutedEventHandler ForwardArrowClick
    {
        add => AddHandler(ForwardArrowClickEvent, value);
        remove => RemoveHandler(ForwardArrowClickEvent, value);
    }

    public event RoutedEventHandler BackwardArrowClick
    {
        add => AddHandler(BackwardArrowClickEvent, value);
        remove => RemoveHandler(BackwardArrowClickEvent, value);
    }

    public event RoutedEventHandler CloseButtonClicked
    {
        add => AddHandler(CloseButtonClickedEvent, value);
        remove => RemoveHandler(CloseButtonClickedEvent, value);
    }
    #endregion

    #region variables
    /// <summary>
    /// IsDraggingDisabled, IsFirstPage and IsLastPage default to false and have no change callbacks
    /// here.
    /// </summary>
    public static readonly DependencyProperty IsDraggingDisabledProperty =
        DependencyProperty.Register(
            nameof(IsDraggingDisabled),
            typeof(bool),
            typeof(PopupWindow),
            new PropertyMetadata(false));

    public static readonly DependencyProperty IsLastPageProperty =
        DependencyProperty.Register(
            nameof(IsLastPage),
            typeof(bool),
            typeof(PopupWindow),
            new PropertyMetadata(false));

    public static readonly DependencyProperty IsFirstPageProperty =
        DependencyProperty.Register(
            nameof(IsFirstPage),
            typeof(bool),
            typeof(PopupWindow),
            new PropertyMetadata(false));

    /// <summary>
    /// True by default, which makes PopupContentTemplateSelector pick the scrollable content
    /// template; false selects the direct template.
    /// </summary>
    public static readonly DependencyProperty UseDefaultScrollingProperty =
        DependencyProperty.Register(
            nameof(UseDefaultScrolling),
            typeof(bool),
            typeof(PopupWindow),
            new PropertyMetadata(true));

    public static readonly DependencyProperty IconTypeProperty =
        DependencyProperty.Register(
            nameof(IconType),
            typeof(IconTypes),
            typeof(PopupWindow),
            new PropertyMetadata(IconTypes.Custom));

    public static readonly DependencyProperty FooterTopContentProperty =
        DependencyProperty.Register(
            nameof(FooterTopContent),
            typeof(object),
            typeof(Control),
            new PropertyMetadata(null));

    public static readonly DependencyProperty FooterBottomContentProperty =
        DependencyProperty.Register(
            nameof(FooterBottomContent),
            typeof(object),
            typeof(Control),
            new PropertyMetadata(null));

    /// <summary>
    /// AffectsMeasure invalidates the window's measure on each change; if the new layout changes
    /// the rendered size, OnRenderSizeChanged then re-centres the window.
    /// </summary>
    public static readonly DependencyProperty BodyHeightProperty =
        DependencyProperty.Register(
            nameof(BodyHeight),
            typeof(double),
            typeof(PopupWindow), new FrameworkPropertyMetadata(DefaultBodyHeight, FrameworkPropertyMetadataOptions.AffectsMeasure));

    public object? FooterTopContent
    {
        get => GetValue(FooterTopContentProperty);
        set => SetValue(FooterTopContentProperty, value);
    }

    public object? FooterBottomContent
    {
        get => GetValue(FooterBottomContentProperty);
        set => SetValue(FooterBottomContentProperty, value);
    }

    public bool UseDefaultScrolling
    {
        get => (bool)GetValue(UseDefaultScrollingProperty);
        set => SetValue(UseDefaultScrollingProperty, value);
    }

    public TitleBarButtonsLayout TitleBarButtonsLayout
    {
        get => (TitleBarButtonsLayout)GetValue(TitleBarButtonsLayoutProperty);
        set => SetValue(TitleBarButtonsLayoutProperty, value);
    }

    public object? PopupWindowContent
    {
        get => GetValue(PopupWindowContentProperty);
        set => SetValue(PopupWindowContentProperty, value);
    }

    public StandardButton? PrimaryButton
    {
        get => (StandardButton)GetValue(PrimaryButtonProperty);
        set => SetValue(PrimaryButtonProperty, value);
    }

    public IconTypes IconType
    {
        get => (IconTypes)GetValue(IconTypeProperty);
        set => SetValue(IconTypeProperty, value);
    }

    public StandardButton? SecondaryButton
    {
        get => (StandardButton)GetValue(SecondaryButtonProperty);
        set => SetValue(SecondaryButtonProperty, value);
    }

    public bool IsLarge
    {
        get => (bool)GetValue(IsLargeProperty);
        set => SetValue(IsLargeProperty, value);
    }

    public bool ShowNavigation
    {
        get => (bool)GetValue(ShowNavigationProperty);
        set => SetValue(ShowNavigationProperty, value);
    }

    public TextBlock? HyperLinkTextBlock
    {
        get => (TextBlock)GetValue(HyperLinkTextBlockProperty);
        set => SetValue(HyperLinkTextBlockProperty, value);
    }

    public PopupWindowFooterLayoutType FooterLayoutType
    {
        get => (PopupWindowFooterLayoutType)GetValue(FooterLayoutTypeProperty);
        set => SetValue(FooterLayoutTypeProperty, value);
    }

    public InfoBar? InfoBar
    {
        get => (InfoBar)GetValue(InfoBarProperty);
        set => SetValue(InfoBarProperty, value);
    }

    public bool ShowInfoBar
    {
        get => (bool)GetValue(ShowInfoBarProperty);
        set => SetValue(ShowInfoBarProperty, value);
    }

    public string? CheckboxText
    {
        get => (string)GetValue(CheckboxTextProperty);
        set => SetValue(CheckboxTextProperty, value);
    }

    public string? CheckboxToolTipText
    {
        get => (string)GetValue(CheckboxToolTipTextProperty);
        set => SetValue(CheckboxToolTipTextProperty, value);
    }

    public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }

    public bool IsCheckBoxEnabled
    {
        get => (bool)GetValue(IsCheckBoxEnabledProperty);
        set => SetValue(IsCheckBoxEnabledProperty, value);
    }

    public bool IsDraggingDisabled
    {
        get => (bool)GetValue(IsDraggingDisabledProperty);
        set => SetValue(IsDraggingDisabledProperty, value);
    }

    public bool IsLastPage
    {
        get => (bool)GetValue(IsLastPageProperty);
        set => SetValue(IsLastPageProperty, value);
    }

    public bool IsFirstPage
    {
        get => (bool)GetValue(IsFirstPageProperty);
        set => SetValue(IsFirstPageProperty, value);
    }

    public double BodyHeight
    {
        get => (double)GetValue(BodyHeightProperty);
        set => SetValue(BodyHeightProperty, value);
    }
    #endregion

    /// <summary>
    /// Points the default style key at this type; OnInitialized still assigns Style explicitly
    /// afterwards.
    /// </summary>
    static PopupWindow()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupWindow), new FrameworkPropertyMetadata(typeof(PopupWindow)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Arrow buttons are optional parts, matched by pattern and skipped when absent or not
        // IconButtons, while the title bar below is required.
        if (Template.FindName(ForwardArrowButton, this) as IconButton is { } forwardArrowButton)
        {
            // Each click becomes a new ForwardArrowClick raised with this window as source, so
            // subscribers never deal with the template's button.
            forwardArrowButton.Click += (_, _) => RaiseEvent(new RoutedEventArgs(ForwardArrowClickEvent));
        }

        if (Template.FindName(BackwardsArrowButton, this) as IconButton is { } backwardArrowButton)
        {
            backwardArrowButton.Click += (sender, args) => RaiseEvent(new RoutedEventArgs(BackwardArrowClickEvent));
        }

        // The null-forgiving operator only silences the compiler; Guard.ThrowIfComponentNull
        // receives the lookup result and the part name before the close event is subscribed.
        _titleBar = (Template.FindName(TitleBarName, this) as TitleBar.TitleBar)!;
        Guard.ThrowIfComponentNull(_titleBar, TitleBarName);

        // Forwards the title bar's close notification as this window's CloseButtonClicked; this
        // handler itself does not close the window.
        _titleBar.CloseButtonClicked += (sender, args) => RaiseEvent(new RoutedEventArgs(CloseButtonClickedEvent));
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);
        // base.OnInitialized, through MelranexWindow, has already set the generic WindowStyle, so
        // this assignment replaces it; a dictionary without PopupWindowStyle leaves the generic
        // style in place.
        var resourceDictionary = new ResourceDictionary { Source = new Uri(PathToPopupWindow) };
        if (resourceDictionary[PopupWindowStyleName] is Style popupWindowStyle)
        {
            Style = popupWindowStyle;
        }
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        base.OnRenderSizeChanged(sizeInfo);
        // Re-centres on every render size change, not just on the first activation as in
        // MelranexWindow; with neither owner nor ParentWindow it only sets WindowStartupLocation
        // back to CenterOwner, which WPF applies only when a window is first shown.
        UpdateWindowLocation();
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        base.OnPreviewKeyDown(e);
        // Escape is acted on only when TitleBarButtonsLayout is not None and the template has
        // supplied the title bar; the close itself is delegated to TitleBar.Close with a
        // CloseButtonClicked event argument.
        if (e.Key == Key.Escape && TitleBarButtonsLayout != TitleBarButtonsLayout.None)
        {
            _titleBar?.Close(this, new RoutedEventArgs(CloseButtonClickedEvent));
        }
    }
}
