namespace LorbeRel.Core.Models.InAppNotifications;

public record ShowDeepScanNotification;
