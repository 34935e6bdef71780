using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.LeapOnboarding;

public record LeapOnboardingCompleted : IBaseEvent;
