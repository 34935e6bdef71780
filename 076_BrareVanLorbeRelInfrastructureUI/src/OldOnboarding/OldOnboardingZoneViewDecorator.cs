/*
 * View decorator that also acts as the old-onboarding feature by forwarding to its data context.
 * Once the content instance is resolved, the data context must implement IOldOnboardingFeature, or
 * the hook throws; the feature is then cached. Until then, ViewState is null.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;

public class OldOnboardingZoneViewDecorator : ViewDecorator<OldOnboardingZoneProperties>,
    IOldOnboardingFeature
{
    private IOldOnboardingFeature? _onboardingFeature;

    public OldOnboardingZoneViewDecorator(
        OldOnboardingZoneProperties zoneProperties,
        IInstanceLocator<FrameworkElement> viewLocator,
        IInstanceLocator<object> dataContextLocator)
        : base(zoneProperties, viewLocator, dataContextLocator)
    {
    }

    /// <summary>
    /// Reads from the cached feature, so it stays null before resolution.
    /// </summary>
    public OldOnboardingViewState? ViewState => _onboardingFeature?.ViewState;

    protected override void OnContentInstanceResolved()
    {
        if (DataContext is not IOldOnboardingFeature onboardingFeature)
        {
            throw new ArgumentNullException("DataContext must implement IOldOnboardingFeature");
        }

        _onboardingFeature = onboardingFeature;
    }

    /// <summary>
    /// Checks the current DataContext rather than the cached feature, and does nothing if it is not
    /// a feature.
    /// </summary>
    public async Task Save()
    {
        if (DataContext is IOldOnboardingFeature onboardingFeature)
        {
            // The continuation is not forced back onto the captured synchronization context.
            await onboardingFeature.Save().ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
