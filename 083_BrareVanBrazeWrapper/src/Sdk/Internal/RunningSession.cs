namespace BrareVan.BrazeWrapper.Sdk.Internal;

/// <summary>
/// A session that has been opened with Braze and not yet ended: its id and when it started.
/// </summary>
/// <param name="SessionId">The session id sent to Braze.</param>
/// <param name="StartedAt">The start of the session, in UTC.</param>
internal record RunningSession(Guid SessionId, DateTimeOffset StartedAt);
