using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Accessibility;
using RalsaFen.Controls.Helpers;

namespace RalsaFen.Controls.Controls.Badges;

/// <summary>
/// Provides abstract base for all badge controls<para/>
/// </summary>
public abstract class Badge : Control, IDisposable
{
    /// <summary>
    /// Identifies the <see cref="BorderCornerRadius"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BorderCornerRadiusProperty =
        DependencyProperty.Register(
            nameof(BorderCornerRadius),
            typeof(CornerRadius),
            typeof(Badge));

    /// <summary>
    /// Identifies the <see cref="BorderWidth"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BorderWidthProperty =
        DependencyProperty.Register(
            nameof(BorderWidth),
            typeof(double),
            typeof(Badge));

    /// <summary>
    /// Identifies the <see cref="BorderHeight"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BorderHeightProperty =
        DependencyProperty.Register(
            nameof(BorderHeight),
            typeof(double),
            typeof(Badge));

    /// <summary>
    /// Identifies the <see cref="BadgeState"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BadgeStateProperty =
        DependencyProperty.Register(
            nameof(BadgeState),
            typeof(State),
            typeof(Badge));

    /// <inheritdoc/>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        // Generic peer that includes the badge's visual children in the automation tree.
        return new GenericAutomationPeer(this);
    }

    #region Public properties
    /// <summary>
    /// Gets or sets the <see cref="CornerRadius"/> of the badge
    /// </summary>
    public CornerRadius BorderCornerRadius
    {
        get => (CornerRadius)this.GetValue(BorderCornerRadiusProperty);
        set => this.SetValue(BorderCornerRadiusProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="Width"/> of the badge
    /// </summary>
    public double BorderWidth
    {
        get => (double)this.GetValue(BorderWidthProperty);
        set => this.SetValue(BorderWidthProperty, value);
    }

    /// <summary>
    /// Gets or sets <see cref="Height"/> of the badge
    /// </summary>
    public double BorderHeight
    {
        get => (double)this.GetValue(BorderHeightProperty);
        set => this.SetValue(BorderHeightProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="State"/> for the badge
    /// </summary>
    public State BadgeState
    {
        get => (State)this.GetValue(BadgeStateProperty);
        set => this.SetValue(BadgeStateProperty, value);
    }

    #endregion

    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
        // NOTE: On tooltip opening / closing events documentation:
        // Internal tooltip events are not part of the public interface and
        // should not be relied upon, as they may be removed or modified in future releases.
        this.ToolTipOpening += PanelPlacementCalculator.OnToolTipOpening;
        // Static handlers attached on every template application; reapplying a template adds them
        // again, while Dispose removes only one pair.
        this.ToolTipClosing += PanelPlacementCalculator.OnToolTipClosing;

        base.OnApplyTemplate();
    }

    public void Dispose()
    {
        // Removal is wrapped so that one failing unsubscription does not stop the other from
        // running.
        ActionsUtilities.RunSafe(() => this.ToolTipClosing -= PanelPlacementCalculator.OnToolTipClosing);
        ActionsUtilities.RunSafe(() => this.ToolTipOpening -= PanelPlacementCalculator.OnToolTipOpening);
    }
}
