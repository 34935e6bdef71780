namespace LorbeRel.Core.Models.Session;

public record SessionGuidCurrent(bool IsConnection);
