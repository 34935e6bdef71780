using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Updates;

public record UpdaterServiceNotInstalled : IBaseEvent;
