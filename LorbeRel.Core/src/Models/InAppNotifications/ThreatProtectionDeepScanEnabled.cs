using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.InAppNotifications;

public record ThreatProtectionDeepScanEnabled : IBaseEvent;
