namespace BrareVan.CalroRio.State;

public enum WhisperState
{
    Disconnected,
    Connecting,
    Connected,
}
