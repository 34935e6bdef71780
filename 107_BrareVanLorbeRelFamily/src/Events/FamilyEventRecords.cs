using System;

namespace BrareVan.LorbeRel.Family.Events;

/// <summary>
/// One event to report; Count is null for single events.
/// </summary>
internal sealed record FamilyEvent(FamilyEventIdentifier Identifier, DateTimeOffset OccurredAt, int? Count);

/// <summary>
/// An event waiting in the store to be sent; Id is sent as the event id, so a resend is not counted twice.
/// </summary>
internal sealed record QueuedFamilyEvent(Guid Id, FamilyEvent Event);
