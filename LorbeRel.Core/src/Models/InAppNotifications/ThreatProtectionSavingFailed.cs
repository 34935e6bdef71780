using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.InAppNotifications;

public record ThreatProtectionSavingFailed : IBaseEvent;
