namespace LorbeRel.Infrastructure.EventSourcing.Models;

/// <summary>Stores an event (JSON) not yet taken by the app.</summary>
public sealed record SaveUnprocessedEvents(string EventJson);

/// <summary>Drops all unprocessed events.</summary>
public sealed record ClearUnprocessedEvents;

/// <summary>Stores an event (JSON) under its event type.</summary>
public sealed record SaveEvent(string EventType, string EventJson);

public sealed record UnprocessedEventsRequest;

public sealed record UnprocessedEventsResponse(string[] Events);

public sealed record EventsRequest(string EventType);

public sealed record EventsResponse(string[] Events);
