using System.ComponentModel;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

/// <summary>
/// Represents a step in the leap onboarding process.
/// </summary>
public interface ILeapOnboardingStep : INotifyPropertyChanged
{
    /// <summary>
    /// Gets the position.
    /// Used to display a progression step, and to order steps.
    /// </summary>
    int Position { get; }

    /// <summary>
    /// Gets the visibility flags for each generic step element.
    /// Defaults to showing all generic content except the screenshot.
    /// </summary>
    public LeapOnboardingGenericComponentsVisibility VisibleGenericItems
        => LeapOnboardingGenericComponentsVisibility.Default;

    /// <summary>
    /// Gets a value indicating whether this step counts as a visible progression step in the onboarding UI.
    /// </summary>
    public bool IsProgressible => true;

    /// <summary>
    /// Gets the stable analytics screen identifier for this step.
    /// Used by navigation analytics to track screen reached and exited events.
    /// The value MUST NOT contain user-derived data.
    /// </summary>
    string AnalyticsScreenName { get; }

    /// <summary>
    /// Relative path to the Light/Dark mode image assets under Partner.Assets/Images/.
    /// Null when the step has no background image. Only resolved when
    /// <see cref="LeapOnboardingGenericComponentsVisibility.IsBackgroundVisible"/> is true.
    /// </summary>
    public string? BackgroundLightImageSource => null;

    /// <inheritdoc cref="BackgroundLightImageSource"/>
    public string? BackgroundDarkImageSource => null;

    /// <summary>
    /// Gets raised when the view requests to navigate to the next onboarding step.
    /// </summary>
    event EventHandler NavigateNextRequested;

    /// <summary>
    /// Evaluates whether this step should be included in the onboarding sequence.
    /// </summary>
    /// <returns><see langword="true" /> when the step should be shown; otherwise, <see langword="false" />.</returns>
    public Task<bool> EvaluateIsAvailable() => Task.FromResult(true);

    /// <summary>
    /// Performs inline cleanup the step when the user navigates away from it.
    /// Must return true to allow navigation.
    /// </summary>
    /// <returns><see langword="true" /> if navigation can continue; otherwise, <see langword="false" />.</returns>
    public Task<bool> BeforeExit(CancellationToken ct) => Task.FromResult(true);

    /// <summary>
    /// Performs cleanup after the last step is completed.
    /// Invoked once from the ViewModel after all steps have been visited.
    /// </summary>
    public Task AfterAllStepsCompleted(CancellationToken ct) => Task.CompletedTask;

    /// <summary>
    /// Optional dynamic value to include in <c>leap_onboarding_screen_reached</c> analytics
    /// (visible only to admin + Tier 1 pop-ups). Return null if this step has nothing to add.
    /// </summary>
    public string? BuildAnalyticsValue() => null;
}
