/*
 * Carries the WhisperState that CalroRioStateObserver reports through StateChanged.
 */
namespace BrareVan.CalroRio.State;

public readonly struct CalroRioStateChangedEventArgs(WhisperState state)
{
    public WhisperState State { get; } = state;
}
