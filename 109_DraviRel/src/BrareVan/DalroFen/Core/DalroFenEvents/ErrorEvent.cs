namespace BrareVan.DalroFen.Core.DalroFenEvents;

/// <summary>
/// Carries a raw numeric status code.
/// </summary>
public record struct ErrorEvent(int Status);
