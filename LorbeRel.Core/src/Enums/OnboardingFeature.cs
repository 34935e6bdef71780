namespace LorbeRel.Core.Enums;

public enum OnboardingFeature
{
}
