namespace LorbeRel.Core.Models.Session;

public record SessionGetValues;
