/*
 * Holds the checked flag for an onboarding view, which starts checked, and raises change
 * notifications for bindings.
 */
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public class OnboardingViewState : PropertyChangedBase
{
    /// <summary>
    /// One shared instance, so every holder sees a change to its IsChecked.
    /// </summary>
    public static readonly OnboardingViewState Empty = new OnboardingViewState();

    private bool _isChecked = true;
    public bool IsChecked
    {
        get => _isChecked;
        set
        {
            if (_isChecked == value)
            {
                return;
            }

            _isChecked = value;
            NotifyOfPropertyChange();
        }
    }
}
