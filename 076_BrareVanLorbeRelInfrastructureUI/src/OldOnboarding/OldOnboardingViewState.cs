/*
 * Observable checkbox state for the old onboarding. It raises a property-change notification only
 * when the value actually changes, and it starts out checked.
 */
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;

public class OldOnboardingViewState : PropertyChangedBase
{
    public bool IsChecked
    {
        get => isChecked;
        set
        {
            // Skipping equal values avoids redundant change notifications to bindings.
            if (isChecked == value)
            {
                return;
            }
            isChecked = value;
            NotifyOfPropertyChange(nameof(IsChecked));
        }
    }

    private bool isChecked = true;

    /// <summary>
    /// Empty is one shared instance, so a change to its IsChecked is seen by every holder of Empty.
    /// </summary>
    public static readonly OldOnboardingViewState Empty = new OldOnboardingViewState();
}
