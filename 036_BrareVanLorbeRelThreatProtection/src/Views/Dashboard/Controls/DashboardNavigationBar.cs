/*
 * Provides a templated dashboard entry with a title, icon, status badge, one or two blocked-item
 * counts with subtitles, a navigate command and a pause timer. The private constants name both
 * template parts and dependency properties, so one string ties a property to the part that shows
 * it. A custom automation peer builds the accessible name from the Tag, the Title and the text
 * currently shown in those named parts. It reads the displayed text rather than the property
 * values.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using RalsaFen.Controls.Controls.Accessibility;
using RalsaFen.Controls.Controls.Badges;
using RalsaFen.Controls.Controls.Icons;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Dashboard.Controls;

public class DashboardNavigationBar : Control
{
    /// <summary>
    /// These strings must match the x:Name values in the control template. If a part is missing,
    /// FindName returns null and that part adds an empty piece to the accessible name.
    /// </summary>
    private const string StatusBadgeName = "StatusBadge";
    private const string CollapsableBlockedItemsSubtitleName = "CollapsableBlockedItemsSubtitle";
    private const string CollapsableBlockedItemsCountName = "CollapsableBlockedItemsCount";
    private const string SingularBlockedItemsSubtitleName = "SingularBlockedItemsSubtitle";
    private const string SingularBlockedItemsCountName = "SingularBlockedItemsCount";

    public static readonly DependencyProperty RelevantStatesProperty =
        DependencyProperty.Register("RelevantStates", typeof(IList<ThreatProtectionFeatureState>), typeof(DashboardNavigationBar),
            new PropertyMetadata(null));

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(DashboardNavigationBar),
            new PropertyMetadata(string.Empty));

    /// <summary>
    /// The property is registered under the same string as its template part, so renaming the
    /// constant renames both the property and the part lookup.
    /// </summary>
    public static readonly DependencyProperty CollapsableBlockedItemsCountProperty =
        DependencyProperty.Register(CollapsableBlockedItemsCountName, typeof(string), typeof(DashboardNavigationBar),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty CollapsableBlockedItemsSubtitleProperty =
        DependencyProperty.Register(CollapsableBlockedItemsSubtitleName, typeof(string), typeof(DashboardNavigationBar),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty IconProperty =
        DependencyProperty.Register("Icon", typeof(Icon), typeof(DashboardNavigationBar),
            new PropertyMetadata(null));

    public static readonly DependencyProperty NavigateCommandProperty =
        DependencyProperty.Register("NavigateCommand", typeof(IAsyncRelayCommand), typeof(DashboardNavigationBar),
            new PropertyMetadata(null));

    /// <summary>
    /// When this is false, the collapsable count and subtitle are left out of the accessible name
    /// even if the template shows them.
    /// </summary>
    public static readonly DependencyProperty HasTwoCountsProperty =
        DependencyProperty.Register("HasTwoCounts", typeof(bool), typeof(DashboardNavigationBar),
            new PropertyMetadata(false));

    public static readonly DependencyProperty SingularBlockedItemsCountProperty =
        DependencyProperty.Register(SingularBlockedItemsCountName, typeof(string), typeof(DashboardNavigationBar),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty SingularBlockedItemsSubtitleProperty =
        DependencyProperty.Register(SingularBlockedItemsSubtitleName, typeof(string), typeof(DashboardNavigationBar),
            new PropertyMetadata(string.Empty));

    /// <summary>
    /// This class only stores the pause timer; nothing here reads it.
    /// </summary>
    public static readonly DependencyProperty PauseTimerProperty =
        DependencyProperty.Register("PauseTimer", typeof(IProPauseTimer), typeof(DashboardNavigationBar),
            new PropertyMetadata(null));

    /// <summary>
    /// Overriding DefaultStyleKey makes WPF look up a theme style keyed by this type. Without it,
    /// the control would fall back to the base Control style, which has no template.
    /// </summary>
    static DashboardNavigationBar()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(DashboardNavigationBar), 
            new FrameworkPropertyMetadata(typeof(DashboardNavigationBar)));
    }

    public IProPauseTimer? PauseTimer
    {
        get => (IProPauseTimer?)GetValue(PauseTimerProperty);
        set => SetValue(PauseTimerProperty, value);
    }

    public string? SingularBlockedItemsSubtitle
    {
        get => (string?)GetValue(SingularBlockedItemsSubtitleProperty);
        set => SetValue(SingularBlockedItemsSubtitleProperty, value);
    }

    public string? SingularBlockedItemsCount
    {
        get => (string?)GetValue(SingularBlockedItemsCountProperty);
        set => SetValue(SingularBlockedItemsCountProperty, value);
    }

    public string? Title
    {
        get => (string?)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public IList<ThreatProtectionFeatureState>? RelevantStates
    {
        get => (IList<ThreatProtectionFeatureState>?)GetValue(RelevantStatesProperty);
        set => SetValue(RelevantStatesProperty, value);
    }

    public string? CollapsableBlockedItemsCount
    {
        get => (string?)GetValue(CollapsableBlockedItemsCountProperty);
        set => SetValue(CollapsableBlockedItemsCountProperty, value);
    }

    public string? CollapsableBlockedItemsSubtitle
    {
        get => (string?)GetValue(CollapsableBlockedItemsSubtitleProperty);
        set => SetValue(CollapsableBlockedItemsSubtitleProperty, value);
    }

    public Icon? Icon
    {
        get => (Icon?)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public IAsyncRelayCommand? NavigateCommand
    {
        get => (IAsyncRelayCommand?)GetValue(NavigateCommandProperty);
        set => SetValue(NavigateCommandProperty, value);
    }

    public bool HasTwoCounts
    {
        get => (bool)GetValue(HasTwoCountsProperty);
        set => SetValue(HasTwoCountsProperty, value);
    }

    /// <summary>
    /// Returning the custom peer makes screen readers announce the combined name built below
    /// instead of a default one.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new DashboardNavigationBarPeer(this);
    }

    private sealed class DashboardNavigationBarPeer : FrameworkElementAutomationPeer
    {
        private readonly DashboardNavigationBar _owner;

        public DashboardNavigationBarPeer(DashboardNavigationBar owner)
            : base(owner) => _owner = owner;

        /// <summary>
        /// Uses a custom localized type name set through an attached property, and falls back to
        /// the base peer's type name when none is set.
        /// </summary>
        protected override string GetLocalizedControlTypeCore() =>
            ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore());
        
        /// <summary>
        /// Looks up each part in the applied template by name and uses its Text, so the spoken name
        /// matches what is on screen.
        /// </summary>
        protected override string GetNameCore()
        {
            TextBadge? statusBadge = _owner.Template.FindName(StatusBadgeName, _owner) as TextBadge;
            TextBlock? collapsableBlockedItemsSubtitle =
                _owner.Template.FindName(CollapsableBlockedItemsSubtitleName, _owner) as TextBlock;
            TextBlock? collapsableBlockedItemsCount =
                _owner.Template.FindName(CollapsableBlockedItemsCountName, _owner) as TextBlock;
            TextBlock? singularBlockedItemsSubtitle =
                _owner.Template.FindName(SingularBlockedItemsSubtitleName, _owner) as TextBlock;
            TextBlock? singularBlockedItemsCount =
                _owner.Template.FindName(SingularBlockedItemsCountName, _owner) as TextBlock;

            // With Tag "Web", Title "Guard", badge "On", HasTwoCounts false, and singular parts
            // "3" and "blocked", the result is "Web. Guard. On.  3 blocked", with two spaces. With
            // HasTwoCounts true and collapsable parts "2" and "threats", it becomes "Web. Guard.
            // On. 2 threats 3 blocked".
            StringBuilder sb = new StringBuilder();
            // Tag is an object and is appended through ToString; a null Tag appends nothing, but
            // the following ". " is still added.
            sb.Append(_owner.Tag);
            sb.Append(". ");
            sb.Append(_owner.Title);
            sb.Append(". ");
            sb.Append(statusBadge?.Text);
            sb.Append(". ");
            // The collapsable pair is included only when HasTwoCounts is set. Otherwise an empty
            // string is appended and only the space below separates the pieces.
            sb.Append(
                _owner.HasTwoCounts
                    ? $"{collapsableBlockedItemsCount?.Text} {collapsableBlockedItemsSubtitle?.Text}"
                    : string.Empty);
            sb.Append(' ');
            // The singular count and subtitle are always appended, so there is always a trailing
            // space-separated pair, even when both texts are empty.
            sb.Append($"{singularBlockedItemsCount?.Text} {singularBlockedItemsSubtitle?.Text}");
            return sb.ToString();
        }
    }
}
