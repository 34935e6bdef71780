/*
 * Builds a dialog window on top of MelranexWindow: XAML child content goes to DialogContent, and
 * the title, up to three StandardButtons, a size flag and the button orientation are dependency
 * properties. After initialization the DialogStyle from the dialog resource dictionary replaces
 * the inherited window style. Every activation hides the secondary and tertiary button presenters
 * whose buttons are collapsed or have empty content. Both the template's close button and the
 * Escape key end in Close.
 */
using RalsaFen.Controls.Controls.Buttons;
using RalsaFen.Controls.Helpers;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalsaFen.Controls.Controls.Window.Dialog;

[System.Windows.Markup.ContentProperty(nameof(DialogContent))]
public class Dialog : MelranexWindow
{
    private const string SecondaryButtonContentPresenter = "SecondaryButtonContentPresenter";
    private const string TertiaryButtonContentPresenter = "TertiaryButtonContentPresenter";
    private const string PathToDialog = "pack://application:,,,/BrareVan.UI.Controls;component/Styles/Window/Dialog/Dialog.xaml";
    private const string DialogStyleName = "DialogStyle";
    private const string CloseButton = "CloseButton";

    public static readonly DependencyProperty DialogTitleProperty =
        DependencyProperty.Register(
            nameof(DialogTitle),
            typeof(string),
            typeof(Dialog),
            new PropertyMetadata(null));

    public static readonly DependencyProperty DialogContentProperty =
        DependencyProperty.Register(
            nameof(DialogContent),
            typeof(object),
            typeof(Dialog),
            new PropertyMetadata(null));

    /// <summary>
    /// Shared with the secondary and tertiary button properties: each newly assigned button is
    /// stretched horizontally across its slot.
    /// </summary>
    public static readonly DependencyProperty PrimaryButtonProperty =
        DependencyProperty.Register(
            nameof(PrimaryButton),
            typeof(StandardButton),
            typeof(Dialog),
            new PropertyMetadata(null, OnButtonPropertyChanged));

    public static readonly DependencyProperty SecondaryButtonProperty =
        DependencyProperty.Register(
            nameof(SecondaryButton),
            typeof(StandardButton),
            typeof(Dialog),
            new PropertyMetadata(null, OnButtonPropertyChanged));

    public static readonly DependencyProperty TertiaryButtonProperty =
        DependencyProperty.Register(
            nameof(TertiaryButton),
            typeof(StandardButton),
            typeof(Dialog),
            new PropertyMetadata(null, OnButtonPropertyChanged));

    public static readonly DependencyProperty IsLargeProperty =
        DependencyProperty.Register(
            nameof(IsLarge),
            typeof(bool),
            typeof(Dialog),
            new PropertyMetadata(false));

    public static readonly DependencyProperty ButtonOrientationProperty =
        DependencyProperty.Register(
            nameof(ButtonOrientation),
            typeof(Orientation),
            typeof(Dialog),
            new PropertyMetadata(Orientation.Horizontal));

    static Dialog()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Dialog), new FrameworkPropertyMetadata(typeof(Dialog)));
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);
        // Runs after the base override has already applied the generic window style, so this
        // assignment wins; if the dictionary lacks DialogStyle the window keeps that earlier
        // style.
        var resourceDictionary = new ResourceDictionary { Source = new Uri(PathToDialog) };
        if (resourceDictionary[DialogStyleName] is Style dialogStyle)
        {
            Style = dialogStyle;
        }
    }

    public string? DialogTitle
    {
        get => (string)GetValue(DialogTitleProperty);
        set => SetValue(DialogTitleProperty, value);
    }

    public object? DialogContent
    {
        get => GetValue(DialogContentProperty);
        set => SetValue(DialogContentProperty, value);
    }

    public StandardButton? PrimaryButton
    {
        get => (StandardButton)GetValue(PrimaryButtonProperty);
        set => SetValue(PrimaryButtonProperty, value);
    }

    public StandardButton? SecondaryButton
    {
        get => (StandardButton)GetValue(SecondaryButtonProperty);
        set => SetValue(SecondaryButtonProperty, value);
    }

    public StandardButton? TertiaryButton
    {
        get => (StandardButton)GetValue(TertiaryButtonProperty);
        set => SetValue(TertiaryButtonProperty, value);
    }

    public bool IsLarge
    {
        get => (bool)GetValue(IsLargeProperty);
        set => SetValue(IsLargeProperty, value);
    }

    public Orientation ButtonOrientation
    {
        get => (Orientation)GetValue(ButtonOrientationProperty);
        set => SetValue(ButtonOrientationProperty, value);
    }

    /// <summary>
    /// Runs on every activation, before the base handler; a presenter collapsed here is never made
    /// visible again by this class, even if its button later gets text.
    /// </summary>
    protected override void OnActivated(EventArgs e)
    {
        SetButtonsVisibility(SecondaryButtonContentPresenter);
        SetButtonsVisibility(TertiaryButtonContentPresenter);
        base.OnActivated(e);
    }

    private void SetButtonsVisibility(string buttonName)
    {
        // Presenters that are absent, or that hold something other than a StandardButton, are left
        // as they are.
        if (Template.FindName(buttonName, this) is ContentPresenter button)
        {
            if (button.Content is StandardButton standardButton)
            {
                // Example: a secondary button whose Content is null or "" collapses its presenter
                // even though the button itself is visible; a button with Content "Cancel" keeps
                // its presenter.
                if (standardButton.Visibility == Visibility.Collapsed || string.IsNullOrEmpty(standardButton.Content?.ToString()))
                {
                    button.Visibility = Visibility.Collapsed;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Only the new value is touched: clearing a button to null changes nothing, and a replaced
    /// button keeps the stretch it was given.
    /// </summary>
    private static void OnButtonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is StandardButton button)
        {
            button.HorizontalAlignment = HorizontalAlignment.Stretch;
        }
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The close button is a required template part: the lookup result and the part name go to
        // Guard.ThrowIfComponentNull before the click handler is attached through the
        // null-forgiving operator.
        var closeButton = Template.FindName(CloseButton, this) as IconButton;
        Guard.ThrowIfComponentNull(closeButton, CloseButton);
        closeButton!.Click += (s, e) => CloseAction();
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        base.OnPreviewKeyDown(e);
        // Checked after the base preview handling, in the tunnelling phase at window level, so
        // Escape closes the dialog before focused child controls see the key.
        if (e.Key == Key.Escape)
        {
            CloseAction();
        }
    }

    /// <summary>
    /// Single end point for the close button and Escape; the Closing handler in MelranexWindow then
    /// returns focus to the owner.
    /// </summary>
    private void CloseAction()
    {
        Close();
    }
}
