using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

/// <summary>
/// Defines the visibility of leap onboarding generic components, such as step progress bar, next button, and skip button.
/// </summary>
[Flags]
public enum LeapOnboardingGenericComponentsVisibility
{
    /// <summary>
    /// Bit flags that may be combined, for example Default is 0b_0011, showing the progress bar and
    /// the next button.
    /// </summary>
    None = 0b_0000,
    StepProgressBar = 0b_0001,
    NextButton = 0b_0010,
    SkipButton = 0b_0100,
    All = StepProgressBar | NextButton | SkipButton,
    /// <summary>
    /// Skip shows the skip button together with the progress bar, but no next button.
    /// </summary>
    Skip = SkipButton | StepProgressBar,
    Default = StepProgressBar | NextButton
}
