using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Meshnet;

public record MelranexDropInAppNotificationPreviewRequestedMessage(MelranexDropNotification Notification) : IUiEvent;
