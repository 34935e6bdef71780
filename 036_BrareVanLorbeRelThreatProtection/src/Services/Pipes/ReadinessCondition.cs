using BrareVan.LorbeRel.Infrastructure.States;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;

/// <summary>
/// A named condition on the shared state registry that a pipe call needs before it is sent.
/// </summary>
public sealed record ReadinessCondition(string Name, Func<IStateRegistry, bool> IsMet);
