using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Localization;

public record LocalizationLanguageChanged : IBaseEvent;
