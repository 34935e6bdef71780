using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Meshnet;

public record MeshnetCleanupKeysNeeded : IBaseEvent;
