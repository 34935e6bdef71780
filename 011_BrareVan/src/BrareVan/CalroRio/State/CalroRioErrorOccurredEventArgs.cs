namespace BrareVan.CalroRio.State;

public readonly struct CalroRioErrorOccurredEventArgs(CalroRioErrorType errorType, WhisperState state)
{
    public CalroRioErrorType ErrorType { get; } = errorType;

    public WhisperState State { get; } = state;

    public override string ToString() => $"{ErrorType} ({State})";
}
