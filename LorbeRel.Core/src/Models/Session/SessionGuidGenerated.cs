namespace LorbeRel.Core.Models.Session;

public record SessionGuidGenerated(bool IsConnection);
