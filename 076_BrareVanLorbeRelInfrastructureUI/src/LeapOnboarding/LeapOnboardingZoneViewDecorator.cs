using System.ComponentModel;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

/// <summary>
/// Extension of the <see cref="ViewDecorator{T}" /> that implements <see cref="ILeapOnboardingStep" />.
/// Forwards properties and methods to the view-model that is the datacontext property of this view.
/// </summary>
/// <param name="zoneProperties"><inheritdoc /></param>
/// <param name="viewLocator"><inheritdoc /></param>
/// <param name="dataContextLocator"><inheritdoc /></param>
public class LeapOnboardingZoneViewDecorator(
    LeapOnboardingZoneProperties zoneProperties,
    IInstanceLocator<FrameworkElement> viewLocator,
    IInstanceLocator<object> dataContextLocator)
    : ViewDecorator<LeapOnboardingZoneProperties>(zoneProperties, viewLocator, dataContextLocator), ILeapOnboardingStep
{
    /// <summary>
    /// Null until the data context is resolved or when it does not implement the step contract, so
    /// every member below needs a fallback.
    /// </summary>
    private ILeapOnboardingStep? Step => DataContext as ILeapOnboardingStep;

    /// <inheritdoc cref="ILeapOnboardingStep.Position" />
    public int Position => Step?.Position ?? 20;

    /// <inheritdoc cref="ILeapOnboardingStep.VisibleGenericItems" />
    public LeapOnboardingGenericComponentsVisibility VisibleGenericItems =>
        Step?.VisibleGenericItems ?? LeapOnboardingGenericComponentsVisibility.All;

    /// <inheritdoc cref="ILeapOnboardingStep.IsProgressible" />
    public bool IsProgressible => Step?.IsProgressible ?? true;

    /// <inheritdoc cref="ILeapOnboardingStep.AnalyticsScreenName" />
    public string AnalyticsScreenName => Step?.AnalyticsScreenName ?? string.Empty;

    /// <inheritdoc cref="ILeapOnboardingStep.BackgroundLightImageSource" />
    public string? BackgroundLightImageSource => Step?.BackgroundLightImageSource;

    /// <inheritdoc cref="ILeapOnboardingStep.BackgroundDarkImageSource" />
    public string? BackgroundDarkImageSource => Step?.BackgroundDarkImageSource;

    /// <summary>
    /// Occurs when the zone requests navigation to the next onboarding page.
    /// </summary>
    public event EventHandler? NavigateNextRequested;

    /// <inheritdoc cref="ILeapOnboardingStep.EvaluateIsAvailable" />
    public Task<bool> EvaluateIsAvailable() => Step?.EvaluateIsAvailable() ?? Task.FromResult(false);

    /// <inheritdoc cref="ILeapOnboardingStep.BeforeExit" />
    public Task<bool> BeforeExit(CancellationToken ct) => Step?.BeforeExit(ct) ?? Task.FromResult(true);

    /// <inheritdoc cref="ILeapOnboardingStep.AfterAllStepsCompleted" />
    public Task AfterAllStepsCompleted(CancellationToken ct) => Step?.AfterAllStepsCompleted(ct) ?? Task.CompletedTask;

    /// <summary>
    /// Validates the resolved data context and subscribes to property-change and navigation
    /// forwarding.
    /// </summary>
    /// <exception cref="InvalidOperationException">
    /// The resolved data context does not implement the expected contract.
    /// </exception>
    protected override void OnContentInstanceResolved()
    {
        // Fails fast so a mis-registered view model surfaces at resolution rather than as silent
        // fallback values.
        if (DataContext is not ILeapOnboardingStep)
        {
            throw new InvalidOperationException(
                $"DataContext must implement {nameof(ILeapOnboardingStep)}");
        }

        // The handler is never removed, so the data context keeps this decorator reachable for as
        // long as it lives.
        if (Step is INotifyPropertyChanged propertyChangedDataContext)
        {
            // propagate property notifications from data context to view
            propertyChangedDataContext.PropertyChanged += (_, args) => NotifyOfPropertyChange(args.PropertyName);
        }

        if (Step is not null)
        {
            // Relays each raise of the step to the handlers the decorator holds at that moment.
            Step.NavigateNextRequested += (sender, args) => NavigateNextRequested?.Invoke(sender, args);
        }
    }
}
