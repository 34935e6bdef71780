namespace LorbeRel.Core.Models.Session;

public record SessionReset(bool IsConnection, bool IsConnectionFlow);
