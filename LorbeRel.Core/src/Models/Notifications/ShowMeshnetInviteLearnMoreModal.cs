using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications;

public record ShowMeshnetInviteLearnMoreModal : IBaseEvent;
