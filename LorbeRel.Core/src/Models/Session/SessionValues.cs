namespace LorbeRel.Core.Models.Session;

public record SessionValues(Guid ConnectionId, Guid ConnectionFlowId);
