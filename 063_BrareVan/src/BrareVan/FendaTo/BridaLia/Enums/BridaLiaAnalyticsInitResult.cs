namespace BrareVan.FendaTo.BridaLia.Enums;

/// <summary>
/// Describes the outcome of a BridaLia analytics initialization attempt.
/// </summary>
public enum BridaLiaAnalyticsInitResult
{
    /// <summary>
    /// Unknown uses int.MaxValue so it stays clear of any values added later.
    /// </summary>
    Sent     = 0,
    SendingDisabled = 1,
    Unknown  = int.MaxValue
}
