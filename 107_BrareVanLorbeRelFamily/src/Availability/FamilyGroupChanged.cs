using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Family.Availability;

/// <summary>
/// The family group changed on the server; membership is fetched again.
/// </summary>
internal sealed record FamilyGroupChanged : IBaseEvent;
