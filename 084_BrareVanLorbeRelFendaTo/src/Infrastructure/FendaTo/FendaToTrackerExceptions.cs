using System;
using BrareVan.FendaTo.Core.Enums;

namespace LorbeRel.Infrastructure.FendaTo;

/// <summary>
/// A tracker error, reported once per distinct record; its fields go into Data for error reports.
/// </summary>
public sealed class FendaToTrackerException : Exception
{
    public FendaToTrackerException(FendaToTrackerErrorRecord error)
        : base(error.Message)
    {
        Data.Add("Code", error.Code);
        Data.Add("Level", error.Level);
        Data.Add("TrackerError", error.TrackerError);
    }
}

/// <summary>
/// Tracker init gave up: the attempts made, the last result and the last error the tracker reported.
/// </summary>
public sealed class FendaToInitializationException : Exception
{
    public FendaToInitializationException(string message, int attempts, BridaLiaAnalyticsResult result, FendaToTrackerErrorRecord? lastError)
        : base(message)
    {
        Data.Add("Attempts", attempts);
        Data.Add("Result", result.ToString());
        Data.Add("LastError", lastError?.ToString());
    }
}
