using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Family.Availability;

internal sealed record FamilyAvailabilityChanged : IBaseEvent;
