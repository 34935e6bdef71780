namespace BrareVan.FendaTo.Core.Enums
{
    /// <summary>
    /// Numbers match the native return codes and the same codes in BridaLiaAnalyticsResult;
    /// Unknown sits at int.MaxValue so it cannot clash with a native code.
    /// </summary>
    public enum FlushChangesResult
    {
        Success = 0,
        NotInitiated = 2,
        CommandHandlerError = 13,
        QueueIsFull = 16,
        TracerIsDisabled = 17,
        Unknown = int.MaxValue,
    }
}
