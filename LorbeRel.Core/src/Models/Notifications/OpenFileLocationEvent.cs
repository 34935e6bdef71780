using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications;

public record OpenFileLocationEvent(string TransferId, string FileId) : IBaseEvent;
