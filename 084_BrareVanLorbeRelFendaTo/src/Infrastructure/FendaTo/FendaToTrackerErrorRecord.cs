namespace LorbeRel.Infrastructure.FendaTo;

/// <summary>
/// One tracker error as reported; records compare by value, so a repeat of the same error is
/// recognised. Level and TrackerError are only known for send errors.
/// </summary>
public sealed record FendaToTrackerErrorRecord(string Message, int Code, uint? Level, string? TrackerError);
