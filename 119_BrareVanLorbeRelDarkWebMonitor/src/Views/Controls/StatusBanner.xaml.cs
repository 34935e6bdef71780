/*
 * Defines a WPF control with no visual tree built in code; it exposes banner content as dependency
 * properties so a template and bindings can supply and read them. That content is a background
 * image and height, a status icon, risk and status texts, button text, a busy flag, automation
 * ids, a command and a risk-text style. Each CLR property only wraps GetValue and SetValue on its
 * registered field, so code, bindings and styles all read and write one shared value. The control
 * also swaps in its own automation peer, which joins the risk and status texts into the accessible
 * name.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views.Controls;

public class StatusBanner : Control
{
    /// <summary>
    /// Defaults to null and has no change callback, so a new image shows only where a template
    /// binds to it.
    /// </summary>
    public static readonly DependencyProperty BackgroundImageProperty =
        DependencyProperty.Register(
            nameof(BackgroundImage),
            typeof(ImageSource),
            typeof(StatusBanner),
            new PropertyMetadata(null));

    /// <summary>
    /// Defaults to 184.0 device-independent units; AffectsMeasure makes a change invalidate
    /// measure, so layout runs again with the new height instead of keeping the old size.
    /// </summary>
    public static readonly DependencyProperty BackgroundHeightProperty =
        DependencyProperty.Register(
            nameof(BackgroundHeight),
            typeof(double),
            typeof(StatusBanner),
            new FrameworkPropertyMetadata(184.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

    public static readonly DependencyProperty StatusIconImageProperty =
        DependencyProperty.Register(
            nameof(StatusIconImage),
            typeof(ImageSource),
            typeof(StatusBanner),
            new PropertyMetadata(null));

    public static readonly DependencyProperty RiskEvaluationTextProperty =
        DependencyProperty.Register(
            nameof(RiskEvaluationText),
            typeof(string),
            typeof(StatusBanner),
            new PropertyMetadata(null));

    public static readonly DependencyProperty StatusTextProperty =
        DependencyProperty.Register(
            nameof(StatusText),
            typeof(string),
            typeof(StatusBanner),
            new PropertyMetadata(null));

    public static readonly DependencyProperty StatusSubTextProperty =
        DependencyProperty.Register(
            nameof(StatusSubText),
            typeof(string),
            typeof(StatusBanner),
            new PropertyMetadata(null));

    public static readonly DependencyProperty ButtonTextProperty =
        DependencyProperty.Register(
            nameof(ButtonText),
            typeof(string),
            typeof(StatusBanner),
            new PropertyMetadata(null));

    /// <summary>
    /// Registered as bool with a default of false, which the nullable wrapper below reads back as
    /// false rather than null.
    /// </summary>
    public static readonly DependencyProperty IsBusyProperty =
        DependencyProperty.Register(
            nameof(IsBusy),
            typeof(bool),
            typeof(StatusBanner),
            new PropertyMetadata(false));

    /// <summary>
    /// Nothing in this class applies this id or the two that follow to any element, so they take
    /// effect only where a template binds them.
    /// </summary>
    public static readonly DependencyProperty ButtonAutomationIdProperty =
        DependencyProperty.Register(
            nameof(ButtonAutomationId),
            typeof(string),
            typeof(StatusBanner),
            new PropertyMetadata(null));

    public static readonly DependencyProperty StatusIconAutomationIdProperty =
        DependencyProperty.Register(
            nameof(StatusIconAutomationId),
            typeof(string),
            typeof(StatusBanner),
            new PropertyMetadata(null));

    public static readonly DependencyProperty BackgroundImageAutomationIdProperty =
        DependencyProperty.Register(
            nameof(BackgroundImageAutomationId),
            typeof(string),
            typeof(StatusBanner),
            new PropertyMetadata(null));

    /// <summary>
    /// Null by default, and this class never invokes it; any button that should run it has to bind
    /// to it.
    /// </summary>
    public static readonly DependencyProperty MainButtonCommandProperty =
        DependencyProperty.Register(
            nameof(MainButtonCommand),
            typeof(ICommand),
            typeof(StatusBanner),
            new PropertyMetadata(null));

    /// <summary>
    /// Starts at BannerRiskTextStyle.Default until a caller or style sets another value.
    /// </summary>
    public static readonly DependencyProperty RiskEvaluationTextStyleProperty =
        DependencyProperty.Register(
            nameof(RiskEvaluationTextStyle),
            typeof(BannerRiskTextStyle),
            typeof(StatusBanner),
            new PropertyMetadata(BannerRiskTextStyle.Default));

    public ImageSource? BackgroundImage
    {
        get => (ImageSource?)GetValue(BackgroundImageProperty);
        set => SetValue(BackgroundImageProperty, value);
    }

    public double BackgroundHeight
    {
        get => (double)GetValue(BackgroundHeightProperty);
        set => SetValue(BackgroundHeightProperty, value);
    }

    public ImageSource? StatusIconImage
    {
        get => (ImageSource?)GetValue(StatusIconImageProperty);
        set => SetValue(StatusIconImageProperty, value);
    }

    public string? RiskEvaluationText
    {
        get => (string?)GetValue(RiskEvaluationTextProperty);
        set => SetValue(RiskEvaluationTextProperty, value);
    }

    public string? StatusText
    {
        get => (string?)GetValue(StatusTextProperty);
        set => SetValue(StatusTextProperty, value);
    }

    public string? StatusSubText
    {
        get => (string?)GetValue(StatusSubTextProperty);
        set => SetValue(StatusSubTextProperty, value);
    }

    public string? ButtonText
    {
        get => (string?)GetValue(ButtonTextProperty);
        set => SetValue(ButtonTextProperty, value);
    }

    /// <summary>
    /// The stored value is a boxed bool, so the cast to bool? succeeds and an unset banner reads as
    /// false.
    /// </summary>
    public bool? IsBusy
    {
        get => (bool?)GetValue(IsBusyProperty);
        set => SetValue(IsBusyProperty, value);
    }

    public string? ButtonAutomationId
    {
        get => (string?)GetValue(ButtonAutomationIdProperty);
        set => SetValue(ButtonAutomationIdProperty, value);
    }

    public string? StatusIconAutomationId
    {
        get => (string?)GetValue(StatusIconAutomationIdProperty);
        set => SetValue(StatusIconAutomationIdProperty, value);
    }

    public string? BackgroundImageAutomationId
    {
        get => (string?)GetValue(BackgroundImageAutomationIdProperty);
        set => SetValue(BackgroundImageAutomationIdProperty, value);
    }

    public ICommand? MainButtonCommand
    {
        get => (ICommand?)GetValue(MainButtonCommandProperty);
        set => SetValue(MainButtonCommandProperty, value);
    }

    public BannerRiskTextStyle RiskEvaluationTextStyle
    {
        get => (BannerRiskTextStyle)GetValue(RiskEvaluationTextStyleProperty);
        set => SetValue(RiskEvaluationTextStyleProperty, value);
    }

    /// <summary>
    /// Replaces the default peer so assistive technology receives the composed name from the nested
    /// peer class.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer() => new StatusBannerAutomationPeer(this);

    /// <summary>
    /// Keeps its own reference to the banner so the name is built from the texts current at query
    /// time rather than from any snapshot.
    /// </summary>
    private class StatusBannerAutomationPeer(StatusBanner statusBanner) : TextBlockControlAutomationPeer(statusBanner)
    {
        private readonly StatusBanner _statusBanner = statusBanner;

        protected override string GetNameCore()
        {
            // With a base name "Banner", risk text "High" and status "Leaks found", this yields
            // "Banner, High, Leaks found"; null texts interpolate as empty, giving "Banner, , ".
            return $"{base.GetNameCore()}, {_statusBanner.RiskEvaluationText}, {_statusBanner.StatusText}";
        }

        /// <summary>
        /// Reports an empty localized control type, so the peer supplies no control-type word
        /// alongside its name.
        /// </summary>
        protected override string GetLocalizedControlTypeCore() => string.Empty;
    }
}
