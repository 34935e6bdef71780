using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Settings;

public record IsMeshnetEnabledSettingSave : IBaseEvent;
